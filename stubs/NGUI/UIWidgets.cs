// Stand-in for NGUI (written from the callers in src/): the widgets (UIWidget, UISprite, UILabel,
// UITexture), UIPanel, UIAtlas and UIGrid. They keep what the scripts set and read; nothing is drawn.
// Units are screen pixels: an unclipped panel is Screen.width x Screen.height, centred on its object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rectangle of width x height centred on its object, with a colour (alpha is the colour's alpha).
/// A widget whose left and right (or bottom and top) anchors have a target is resized and moved
/// each frame to span that target's rectangle, from relative 0 (left/bottom edge) to 1 (right/top
/// edge), plus the absolute pixels.
/// </summary>
public class UIWidget : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }
    }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Anchors all four sides to the target's edges: the widget fills the target.</summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor = new AnchorPoint(0f) { target = t };
        rightAnchor = new AnchorPoint(1f) { target = t };
        bottomAnchor = new AnchorPoint(0f) { target = t };
        topAnchor = new AnchorPoint(1f) { target = t };
        UpdateAnchors();
    }

    protected virtual void Update()
    {
        UpdateAnchors();
    }

    private void UpdateAnchors()
    {
        bool horizontal = IsSet(leftAnchor) && IsSet(rightAnchor);
        bool vertical = IsSet(bottomAnchor) && IsSet(topAnchor);
        if (!horizontal && !vertical)
        {
            return;
        }

        Vector3 position = transform.localPosition;
        if (horizontal)
        {
            float left = Edge(leftAnchor, true);
            float right = Edge(rightAnchor, true);
            width = Mathf.RoundToInt(right - left);
            position.x = (left + right) * 0.5f;
        }
        if (vertical)
        {
            float bottom = Edge(bottomAnchor, false);
            float top = Edge(topAnchor, false);
            height = Mathf.RoundToInt(top - bottom);
            position.y = (bottom + top) * 0.5f;
        }
        transform.localPosition = position;
    }

    private bool IsSet(AnchorPoint anchor)
    {
        return anchor != null && anchor.target != null && anchor.target != transform;
    }

    /// <summary>The anchored edge, in this widget's parent space.</summary>
    private float Edge(AnchorPoint anchor, bool horizontal)
    {
        Vector3 min;
        Vector3 max;
        GetWorldRect(anchor.target, out min, out max);
        Transform parent = transform.parent;
        if (parent != null)
        {
            min = parent.InverseTransformPoint(min);
            max = parent.InverseTransformPoint(max);
        }
        float low = horizontal ? min.x : min.y;
        float high = horizontal ? max.x : max.y;
        return Mathf.Lerp(low, high, anchor.relative) + anchor.absolute;
    }

    /// <summary>The bottom-left and top-right corners of a widget's or panel's rectangle (a point for any other object).</summary>
    internal static void GetWorldRect(Transform t, out Vector3 min, out Vector3 max)
    {
        UIWidget widget = t.GetComponent<UIWidget>();
        UIPanel panel = t.GetComponent<UIPanel>();
        if (widget != null)
        {
            min = t.TransformPoint(new Vector3(-widget.width * 0.5f, -widget.height * 0.5f, 0f));
            max = t.TransformPoint(new Vector3(widget.width * 0.5f, widget.height * 0.5f, 0f));
        }
        else if (panel != null)
        {
            Vector2 centre = panel.viewCenter;
            min = t.TransformPoint(new Vector3(centre.x - panel.width * 0.5f, centre.y - panel.height * 0.5f, 0f));
            max = t.TransformPoint(new Vector3(centre.x + panel.width * 0.5f, centre.y + panel.height * 0.5f, 0f));
        }
        else
        {
            min = t.position;
            max = t.position;
        }
    }
}

/// <summary>A widget showing the sprite named spriteName from atlas.</summary>
public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
}

/// <summary>A widget showing text.</summary>
public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public Color effectColor = Color.black;
}

/// <summary>A widget showing a texture; fillAmount is the shown fraction (0 to 1).</summary>
public class UITexture : UIWidget
{
    public Texture mainTexture;
    public float fillAmount = 1f;
}

/// <summary>
/// A panel: alpha for everything under it, and a view rectangle. baseClipRegion is the clipped
/// view (centre x, y, size z, w) in the panel's space; a zero size means the whole screen.
/// clipOffset is how far the view has been scrolled (UIScrollView and SpringPanel move the panel's
/// object and shift clipOffset the other way, so the view stays put on screen).
/// </summary>
public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 baseClipRegion = Vector4.zero;
    public Vector2 clipOffset = Vector2.zero;

    public float width
    {
        get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; }
    }

    public float height
    {
        get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; }
    }

    /// <summary>The centre of the view, in the panel's space.</summary>
    internal Vector2 viewCenter
    {
        get { return new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y); }
    }
}

/// <summary>A sprite atlas (the art is not kept); replacement is the atlas it redirects to.</summary>
public class UIAtlas : MonoBehaviour
{
    private UIAtlas _replacement;

    public UIAtlas replacement
    {
        get { return _replacement; }
        set
        {
            // An atlas never redirects to itself.
            _replacement = value == this ? null : value;
        }
    }
}

/// <summary>
/// Lays its active children out in cells of cellWidth x cellHeight, in child order: left to right
/// (Horizontal) or top to bottom (Vertical), starting a new line after maxPerLine (0 = one line).
/// It lays them out on Start and again whenever its number of active children changes.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    private int _laidOut = -1;

    private void Start()
    {
        Reposition();
    }

    private void LateUpdate()
    {
        if (ActiveChildren().Count != _laidOut)
        {
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> children = ActiveChildren();
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 position = children[i].localPosition;
            if (arrangement == Arrangement.Horizontal)
            {
                position.x = along * cellWidth;
                position.y = -across * cellHeight;
            }
            else
            {
                position.x = across * cellWidth;
                position.y = -along * cellHeight;
            }
            children[i].localPosition = position;
        }
        _laidOut = children.Count;
    }

    private List<Transform> ActiveChildren()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        return children;
    }
}
