// Stand-in for NGUI (written from the callers in src/): scrolling (UIScrollView, UIDragScrollView,
// UICenterOnChild, SpringPanel). A scroll view scrolls by moving its object's localPosition and
// shifting its panel's clipOffset the other way, so the panel's view stays where it is on screen and
// the content moves under it. The content's bounds are the rectangles of the enabled widgets under
// the scroll view.
using UnityEngine;

/// <summary>
/// Scrolls the content under its panel (the UIPanel on the same object) along its movement axes.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public Movement movement = Movement.Horizontal;

    private UIPanel _panel;
    private bool _boundsValid;
    private Vector2 _boundsMin;
    private Vector2 _boundsMax;

    public UIPanel panel
    {
        get
        {
            if (_panel == null)
            {
                _panel = GetComponent<UIPanel>();
            }
            return _panel;
        }
    }

    private bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    private bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>Forgets the content's bounds, so the next use measures them again.</summary>
    public void InvalidateBounds()
    {
        _boundsValid = false;
    }

    /// <summary>Scrolls back to the start: the content's left and top edges on the view's left and top edges.</summary>
    public void ResetPosition()
    {
        InvalidateBounds();
        Vector2 min;
        Vector2 max;
        if (!GetBounds(out min, out max) || panel == null)
        {
            return;
        }
        Vector2 viewMin;
        Vector2 viewMax;
        GetView(out viewMin, out viewMax);
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally)
        {
            move.x = viewMin.x - min.x;
        }
        if (canMoveVertically)
        {
            move.y = viewMax.y - max.y;
        }
        MoveRelative(move);
    }

    /// <summary>
    /// Brings the content back within the view: a view inside content larger than it, or content
    /// inside a view larger than it. At once when instant, else with a SpringPanel. True if it moved.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Vector2 min;
        Vector2 max;
        if (!GetBounds(out min, out max) || panel == null)
        {
            return false;
        }
        Vector2 viewMin;
        Vector2 viewMax;
        GetView(out viewMin, out viewMax);
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally)
        {
            move.x = -Constrain(viewMin.x, viewMax.x, min.x, max.x);
        }
        if (canMoveVertically)
        {
            move.y = -Constrain(viewMin.y, viewMax.y, min.y, max.y);
        }
        if (move.sqrMagnitude < 0.0001f)
        {
            return false;
        }
        if (instant)
        {
            StopSpring();
            MoveRelative(move);
        }
        else
        {
            SpringPanel.Begin(gameObject, transform.localPosition + move, 13f);
        }
        return true;
    }

    /// <summary>A finger down (stops any spring) or up (springs back within bounds).</summary>
    internal void Press(bool pressed)
    {
        if (pressed)
        {
            InvalidateBounds();
            StopSpring();
        }
        else
        {
            RestrictWithinBounds(false);
        }
    }

    /// <summary>A finger moved by delta pixels: the content follows it along the movement axes.</summary>
    internal void Drag(Vector2 delta)
    {
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally)
        {
            move.x = delta.x;
        }
        if (canMoveVertically)
        {
            move.y = delta.y;
        }
        MoveRelative(move);
    }

    /// <summary>Moves the content by this much, keeping the view in place.</summary>
    internal void MoveRelative(Vector3 move)
    {
        transform.localPosition += move;
        if (panel != null)
        {
            panel.clipOffset -= new Vector2(move.x, move.y);
        }
    }

    private void StopSpring()
    {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }
    }

    /// <summary>How far the view must shift along one axis.</summary>
    private static float Constrain(float viewMin, float viewMax, float min, float max)
    {
        if (max - min >= viewMax - viewMin)
        {
            if (viewMin < min)
            {
                return min - viewMin;
            }
            if (viewMax > max)
            {
                return max - viewMax;
            }
        }
        else
        {
            if (min < viewMin)
            {
                return min - viewMin;
            }
            if (max > viewMax)
            {
                return max - viewMax;
            }
        }
        return 0f;
    }

    private void GetView(out Vector2 min, out Vector2 max)
    {
        Vector2 centre = panel.viewCenter;
        Vector2 half = new Vector2(panel.width * 0.5f, panel.height * 0.5f);
        min = centre - half;
        max = centre + half;
    }

    /// <summary>The content's bounds in this object's space; false when there is no content.</summary>
    private bool GetBounds(out Vector2 min, out Vector2 max)
    {
        if (!_boundsValid)
        {
            _boundsValid = MeasureBounds(out _boundsMin, out _boundsMax);
        }
        min = _boundsMin;
        max = _boundsMax;
        return _boundsValid;
    }

    private bool MeasureBounds(out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        bool any = false;
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
        {
            if (!widgets[i].enabled)
            {
                continue;
            }
            Vector3 worldMin;
            Vector3 worldMax;
            UIWidget.GetWorldRect(widgets[i].transform, out worldMin, out worldMax);
            Vector3 a = transform.InverseTransformPoint(worldMin);
            Vector3 b = transform.InverseTransformPoint(worldMax);
            min = Vector2.Min(min, Vector2.Min(a, b));
            max = Vector2.Max(max, Vector2.Max(a, b));
            any = true;
        }
        return any;
    }
}

/// <summary>
/// Put on a pressable object inside a scroll view: drags on it scroll that view. scrollView is the
/// nearest UIScrollView in its parents unless one is set.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView;

    public UIScrollView scrollView
    {
        get
        {
            if (_scrollView == null)
            {
                _scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            }
            return _scrollView;
        }
        set
        {
            _scrollView = value;
        }
    }

    private void OnPress(bool pressed)
    {
        if (enabled && scrollView != null)
        {
            scrollView.Press(pressed);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (enabled && scrollView != null)
        {
            scrollView.Drag(delta);
        }
    }
}

/// <summary>Scrolls its scroll view (on its object or a parent) so a child sits at the view's centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    public void CenterOn(Transform target)
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (target == null || scrollView == null || scrollView.panel == null)
        {
            return;
        }
        Transform panelTransform = scrollView.transform;
        Vector3 local = panelTransform.InverseTransformPoint(target.position);
        Vector2 centre = scrollView.panel.viewCenter;
        Vector3 move = Vector3.zero;
        if (scrollView.movement != UIScrollView.Movement.Vertical)
        {
            move.x = centre.x - local.x;
        }
        if (scrollView.movement != UIScrollView.Movement.Horizontal)
        {
            move.y = centre.y - local.y;
        }
        SpringPanel.Begin(scrollView.gameObject, panelTransform.localPosition + move, springStrength);
    }
}

/// <summary>
/// Moves a panel's object to a local position, a little more each frame in real time (closing a
/// share of the distance set by strength), then disables itself and calls onFinished. The panel's
/// clipOffset is shifted the other way, as a scroll view's is.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>Starts (or retargets) the spring on go; onFinished is cleared.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = go.AddComponent<SpringPanel>();
        }
        spring.target = pos;
        spring.strength = strength;
        spring.onFinished = null;
        spring.enabled = true;
        return spring;
    }

    private void Update()
    {
        float delta = Mathf.Min(RealTime.deltaTime, 1f);
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
        bool arrived = (after - target).sqrMagnitude < 0.01f;
        if (arrived)
        {
            after = target;
        }
        transform.localPosition = after;

        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector3 moved = after - before;
            panel.clipOffset -= new Vector2(moved.x, moved.y);
        }

        if (arrived)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
