// Stand-in for NGUI (written from the callers in src/): UICamera, the UI's event source, and
// UIKeyNavigation. There is no ray casting: the device (the player) says which object a finger went
// down on through Press, Tap and Drag, and UICamera sends the NGUI messages (OnPress, OnClick,
// OnDrag, OnSelect, OnHover, OnKey) with SendMessage, to active objects only.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller,
    }

    public enum ClickNotification
    {
        None,
        Always,
        BasedOnDelta,
    }

    /// <summary>A finger (or the mouse) and what it is doing.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted;
        public bool dragStarted;
    }

    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate bool OnCustomInput();

    private static readonly KeyCode[] ArrowKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

    /// <summary>Where set, input events are only processed while it returns true.</summary>
    public static OnCustomInput onCustomInput;
    public static BoolDelegate onSelect;
    public static BoolDelegate onHover;
    /// <summary>Receives the events of fingers that hit nothing.</summary>
    public static GameObject fallThrough;
    public static ControlScheme currentScheme = ControlScheme.Touch;
    /// <summary>The id of the finger whose event is being (or was last) sent; -100 before any.</summary>
    public static int currentTouchID = -100;
    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

    private static readonly List<int> _touchIds = new List<int>();
    private static readonly List<UICamera> _cameras = new List<UICamera>();
    private static GameObject _selected;
    private static GameObject _hovered;
    /// <summary>What "Submit" went down on; it is clicked when the button comes up.</summary>
    private static GameObject _submitted;

    public bool allowMultiTouch = true;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;

    /// <summary>
    /// The object that takes key events. Setting it sends OnSelect(false) to the old object and
    /// OnSelect(true) to the new one, raising onSelect for each. With a controller the selected
    /// object is also the hovered one.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return _selected; }
        set
        {
            if (_selected == value)
            {
                return;
            }
            GameObject old = _selected;
            _selected = value;
            if (old != null)
            {
                Notify(old, "OnSelect", false);
                if (onSelect != null)
                {
                    onSelect(old, false);
                }
            }
            if (_selected != null)
            {
                Notify(_selected, "OnSelect", true);
                if (onSelect != null)
                {
                    onSelect(_selected, true);
                }
            }
            if (currentScheme == ControlScheme.Controller)
            {
                hoveredObject = _selected;
            }
        }
    }

    /// <summary>
    /// The object under the pointer (the controller's focus). Setting it sends OnHover(false) to
    /// the old object and OnHover(true) to the new one, raising onHover for each. With a controller
    /// the hovered object is also the selected one.
    /// </summary>
    public static GameObject hoveredObject
    {
        get { return _hovered; }
        set
        {
            if (_hovered == value)
            {
                return;
            }
            GameObject old = _hovered;
            _hovered = value;
            if (old != null)
            {
                Notify(old, "OnHover", false);
                if (onHover != null)
                {
                    onHover(old, false);
                }
            }
            if (_hovered != null)
            {
                Notify(_hovered, "OnHover", true);
                if (onHover != null)
                {
                    onHover(_hovered, true);
                }
            }
            if (currentScheme == ControlScheme.Controller)
            {
                selectedObject = _hovered;
            }
        }
    }

    /// <summary>The finger with this id; made when missing if createIfMissing, else null.</summary>
    public static MouseOrTouch GetTouch(int id, bool createIfMissing)
    {
        int index = _touchIds.IndexOf(id);
        if (index >= 0)
        {
            return activeTouches[index];
        }
        if (!createIfMissing)
        {
            return null;
        }
        MouseOrTouch touch = new MouseOrTouch();
        _touchIds.Add(id);
        activeTouches.Add(touch);
        return touch;
    }

    public static void RemoveTouch(int id)
    {
        int index = _touchIds.IndexOf(id);
        if (index >= 0)
        {
            _touchIds.RemoveAt(index);
            activeTouches.RemoveAt(index);
        }
    }

    // ---- The device's input entry points (called by the player) ----

    /// <summary>
    /// A finger goes down on (pressed) or up from target; null is nothing, whose events go to
    /// fallThrough. Down: OnPress(true). Up: OnPress(false), then OnClick if the finger was not
    /// dragged and goes up from the object it went down on. A finger goes down only while
    /// onCustomInput, where set, returns true; a finger that is down is always lifted
    /// (OnPress(false)), but with no OnClick while input is blocked.
    /// </summary>
    public static void Press(GameObject target, bool pressed)
    {
        GameObject go = target != null ? target : fallThrough;
        if (pressed)
        {
            if (!InputAllowed())
            {
                return;
            }
            UICamera main = First();
            if (main != null && !main.allowMultiTouch && activeTouches.Count > 0)
            {
                return;
            }
            int id = 0;
            while (_touchIds.Contains(id))
            {
                id++;
            }
            MouseOrTouch touch = GetTouch(id, true);
            touch.pos = Input.mousePosition;
            touch.delta = Vector2.zero;
            touch.totalDelta = Vector2.zero;
            touch.pressedCam = main != null ? main.GetComponent<Camera>() : null;
            touch.current = go;
            touch.pressed = go;
            touch.dragged = null;
            touch.clickNotification = ClickNotification.Always;
            touch.touchBegan = true;
            touch.pressStarted = true;
            touch.dragStarted = false;

            currentScheme = ControlScheme.Touch;
            currentTouchID = id;
            Notify(go, "OnPress", true);
        }
        else
        {
            int index = FindTouch(go);
            if (index < 0)
            {
                return;
            }
            bool allowed = InputAllowed();
            int id = _touchIds[index];
            MouseOrTouch touch = activeTouches[index];
            touch.current = go;
            touch.touchBegan = false;
            currentTouchID = id;
            Notify(touch.pressed, "OnPress", false);
            if (allowed && touch.clickNotification != ClickNotification.None && touch.current == touch.pressed)
            {
                touch.clickTime = RealTime.time;
                Notify(touch.pressed, "OnClick", null);
            }
            RemoveTouch(id);
        }
    }

    /// <summary>A finger goes down on target and straight up: OnPress(true), OnPress(false), OnClick.</summary>
    public static void Tap(GameObject target)
    {
        Press(target, true);
        Press(target, false);
    }

    /// <summary>
    /// The finger that is down (the last one put down) moves by delta pixels: the object it went
    /// down on (fallThrough when it hit nothing) gets OnDrag(delta), and the touch no longer clicks.
    /// A UIDragScrollView on that object scrolls its view.
    /// </summary>
    public static void Drag(Vector2 delta)
    {
        if (activeTouches.Count == 0 || !InputAllowed())
        {
            return;
        }
        int index = activeTouches.Count - 1;
        MouseOrTouch touch = activeTouches[index];
        touch.delta = delta;
        touch.pos += delta;
        touch.totalDelta += delta;
        touch.touchBegan = false;
        touch.dragStarted = true;
        touch.dragged = touch.pressed;
        touch.clickNotification = ClickNotification.None;
        currentTouchID = _touchIds[index];
        Notify(touch.dragged, "OnDrag", delta);
    }

    // ---- The camera ----

    private void OnEnable()
    {
        _cameras.Add(this);
    }

    private void OnDisable()
    {
        _cameras.Remove(this);
    }

    /// <summary>
    /// Arrow keys (controller or keyboard) go to the selected object (else fallThrough) as
    /// OnKey(key); the first one while nothing active is selected selects the screen's
    /// UIKeyNavigation that startsSelected instead, where there is one. "Submit" going down gives the
    /// selected object OnPress(true); coming up, OnPress(false), then OnClick while input is allowed,
    /// as a tap does (an object that is gone by then gets neither). Both make the scheme Controller.
    /// </summary>
    private void Update()
    {
        if (First() != this || (!useController && !useKeyboard))
        {
            return;
        }
        for (int i = 0; i < ArrowKeys.Length; i++)
        {
            if (!Input.GetKeyDown(ArrowKeys[i]) || !InputAllowed())
            {
                continue;
            }
            UseController();
            if (!NGUITools.GetActive(selectedObject))
            {
                UIKeyNavigation first = UIKeyNavigation.FirstSelected();
                if (first != null)
                {
                    selectedObject = first.gameObject;
                    continue;
                }
            }
            GameObject target = selectedObject != null ? selectedObject : fallThrough;
            Notify(target, "OnKey", ArrowKeys[i]);
        }
        if (Input.GetButtonDown("Submit") && InputAllowed())
        {
            UseController();
            if (NGUITools.GetActive(selectedObject))
            {
                _submitted = selectedObject;
                Notify(_submitted, "OnPress", true);
            }
        }
        else if (Input.GetButtonUp("Submit") && _submitted != null)
        {
            GameObject pressed = _submitted;
            _submitted = null;
            Notify(pressed, "OnPress", false);
            if (InputAllowed())
            {
                Notify(pressed, "OnClick", null);
            }
        }
    }

    /// <summary>
    /// Makes the scheme Controller. The controller's focus becomes what the scripts last hovered
    /// (their default controller object), else what is selected; from then on the two are the same.
    /// </summary>
    private static void UseController()
    {
        if (currentScheme == ControlScheme.Controller)
        {
            return;
        }
        currentScheme = ControlScheme.Controller;
        if (NGUITools.GetActive(hoveredObject))
        {
            selectedObject = hoveredObject;
        }
        else if (selectedObject != null)
        {
            hoveredObject = selectedObject;
        }
    }

    private static UICamera First()
    {
        return _cameras.Count > 0 ? _cameras[0] : null;
    }

    private static bool InputAllowed()
    {
        return onCustomInput == null || onCustomInput();
    }

    /// <summary>The touch that went down on go, else the last one put down; -1 when none.</summary>
    private static int FindTouch(GameObject go)
    {
        for (int i = activeTouches.Count - 1; i >= 0; i--)
        {
            if (activeTouches[i].pressed == go)
            {
                return i;
            }
        }
        return activeTouches.Count - 1;
    }

    private static void Notify(GameObject go, string message, object value)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>
/// Arrow keys sent to this object (OnKey) select the object set for that direction.
/// </summary>
public class UIKeyNavigation : MonoBehaviour
{
    private static readonly List<UIKeyNavigation> _startsSelected = new List<UIKeyNavigation>();

    /// <summary>The screen's first focus: selected when it starts under a controller.</summary>
    public bool startsSelected;
    public GameObject onUp;
    public GameObject onDown;
    public GameObject onLeft;
    public GameObject onRight;

    /// <summary>The active UIKeyNavigation that startsSelected, the last one started first; else null.</summary>
    public static UIKeyNavigation FirstSelected()
    {
        for (int i = _startsSelected.Count - 1; i >= 0; i--)
        {
            if (_startsSelected[i] != null && _startsSelected[i].enabled && NGUITools.GetActive(_startsSelected[i].gameObject))
            {
                return _startsSelected[i];
            }
        }
        return null;
    }

    private void Start()
    {
        if (!startsSelected)
        {
            return;
        }
        _startsSelected.Add(this);
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            UICamera.selectedObject = gameObject;
        }
    }

    private void OnDestroy()
    {
        _startsSelected.Remove(this);
    }

    private void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject))
        {
            return;
        }
        GameObject next = null;
        switch (key)
        {
            case KeyCode.UpArrow:
                next = onUp;
                break;
            case KeyCode.DownArrow:
                next = onDown;
                break;
            case KeyCode.LeftArrow:
                next = onLeft;
                break;
            case KeyCode.RightArrow:
                next = onRight;
                break;
        }
        if (next != null && NGUITools.GetActive(next))
        {
            UICamera.selectedObject = next;
        }
    }
}
