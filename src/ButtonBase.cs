/*
 * Shared behaviour for NGUI buttons. The NGUI callbacks for press, hover, select, click and key
 * update a set of flags. Refresh turns those flags into a target scale and a frame sprite, and
 * Update eases the scale toward that target on every frame using real time, so buttons still
 * animate while Time.timeScale is zero. A click sends the message named by _functionName upward
 * from _target, which defaults to the parent in Start, and plays _sfx. Subclasses call base.Awake
 * and then set the message, sprites and sound. Locking blocks press, click and key input, but
 * hover and select still change the flags.
 */
using UnityEngine;
using System;

public class ButtonBase : MonoBehaviour
{
    protected string _uniqueIdentifier = string.Empty;

    protected GameObject _up;
    protected GameObject _down;
    protected GameObject _left;
    protected GameObject _right;
    protected UISprite _frame;

    protected GameObject _target;
    protected string _functionName;
    protected SoundManager.Sfx _sfx;
    protected String _spriteName;
    protected String _spriteNamePress;
    /// <summary>
    /// Stays -1 for a mirrored button, so Update can ease the positive size and multiply the sign
    /// back in.
    /// </summary>
    float _scaleAtRest = 1.0f;
    float _scaleAtPeek = 1.2f;
    float _targetScale = 1.0f;
    float _scaleSign = 1.0f;

    bool _isPressed;
    bool _isSelected;
    bool _isHovered;
    bool _isLocked;

	protected virtual void Awake()
	{
		// A frame assigned before Awake is kept; otherwise the sprite on this object is used,
		// which may be null.
		if(_frame == null)
		{
			_frame = this.GetComponent<UISprite>();
		}
		
		_isPressed = false;

        // An x scale of zero or below counts as mirrored.
        if (this.transform.localScale.x <= 0)
        {
            _scaleSign = -1f;
        }
        else
        {
            _scaleSign = 1f;
        }

        _targetScale = _scaleAtRest;
	}

    protected virtual void Start()
    {
        if(_target == null)
        {
            // Requires a parent object, since the action message is sent upward from it.
            _target = this.gameObject.transform.parent.gameObject;
        }
    }

    protected bool isSelected
    {
        get { return _isSelected; }
    }

    protected bool isHovered
    {
        get { return _isHovered; }
    }

    protected virtual void Update()
    {
        float local_scale = this.transform.localScale.x * _scaleSign;
        // Moves 0.5 scale units per real second, so going from 1.0 to 1.2 takes about 0.4 seconds
        // whatever the time scale is.
        float adjust = .5f * RealTime.deltaTime;
        bool reset = false;
        bool isPeek = false;

        if (InputManager.GetInstance() != null)
        {         
            // Pulses while pressed, or while hovered under the controller or mouse scheme; under
            // any other scheme, hover alone does nothing here.
            if ((UICamera.currentScheme == UICamera.ControlScheme.Controller && _isHovered != false) || _isPressed != false || (UICamera.currentScheme == UICamera.ControlScheme.Mouse && _isHovered != false))
            {
                isPeek = true;
            }
        }

        // When not pulsing, the button settles at rest, even if Refresh set the peek target
        // because the button is selected.
        if (!isPeek)
        {
            _targetScale = _scaleAtRest;
        }

        // Steps toward the target and clamps on arrival so the scale never overshoots; reaching
        // the target sets reset.
        if (local_scale < _targetScale)
        {
            local_scale += adjust;

            if (local_scale >= _targetScale)
            {
                local_scale = _targetScale;
                reset = true;
            }
        }
        else if (local_scale > _targetScale)
        {
            local_scale -= adjust;

            if (local_scale <= _targetScale)
            {
                local_scale = _targetScale;
                reset = true;
            }
        }
        else
        {
            reset = true;
        }

        // While pulsing, each arrival flips the target between 1.0 and 1.2, giving a cycle of 1.0
        // to 1.2 and back in about 0.8 seconds.
        if (reset && isPeek)
        {
            if (_targetScale == _scaleAtPeek)
            {
                _targetScale = _scaleAtRest;
            }
            else
            {

                _targetScale = _scaleAtPeek;
            }
        }

        // Writes the same signed value to all three axes.
        this.transform.localScale = Vector3.one * local_scale * _scaleSign;
    }

    protected virtual void OnPress(bool isPressed)
    {
		// Disabled or locked buttons ignore presses, so _isPressed keeps its last value until
		// unlocked.
		if(enabled && !_isLocked)
		{
	        _isPressed = isPressed;
            if (isPressed)
            {
                DebugLog("Press" + _uniqueIdentifier);
            }
            else
            {
                DebugLog("De-Press" + _uniqueIdentifier);
            }
	        Refresh();
		}
    }

    void OnClick()
    {
		if(enabled && !_isLocked)
		{
        	TriggerAction();
		}
    }

    public virtual void Refresh()
    {
        DebugLog("Refresh " + _isPressed + "-" + _isSelected + "-" + _isHovered + " (" + _uniqueIdentifier + ")");

        // Pressed or selected aims for the peek scale and shows the pressed sprite; the sprite
        // changes only when a frame exists.
        if (_isPressed || _isSelected)
        {
            _targetScale = _scaleAtPeek;
            if (_frame != null)
                _frame.spriteName = _spriteNamePress;
        }
        else
        {
            _targetScale = _scaleAtRest;
            if (_frame != null)
                _frame.spriteName = _spriteName;
        }
    }

    protected void TriggerAction()
    {
        // With no message name a click does nothing, and no sound plays either.
        if (string.IsNullOrEmpty(_functionName)) return;

        // DontRequireReceiver lets the message go unhandled without an error; the sound plays
        // either way.
        _target.SendMessageUpwards(_functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
        SoundManager.PlaySfxById(_sfx);
    }

    void OnKey(KeyCode key)
    {
		// Arrows with no neighbour set leave the selection where it is, and other keys are
		// ignored.
		if(enabled && NGUITools.GetActive(gameObject) && !_isLocked)
		{
	        switch (key)
	        {
	            case KeyCode.LeftArrow:
	                if (_left != null) UICamera.selectedObject = _left;
	                break;
	            case KeyCode.RightArrow:
	                if (_right != null) UICamera.selectedObject = _right;
	                break;
	            case KeyCode.UpArrow:
	                if (_up != null) UICamera.selectedObject = _up;
	                break;
	            case KeyCode.DownArrow:
	                if (_down != null) UICamera.selectedObject = _down;
	                break;
	        }
		}
    }

    /// <summary>
    /// Not gated by enabled or lock, so a locked button still shows selection.
    /// </summary>
    public virtual void OnSelect(bool isSelected)
    {
        _isSelected = isSelected;
        if (isSelected)
        {
            DebugLog("Select" + _uniqueIdentifier);
        }
        else
        {
            DebugLog("De-Select" + _uniqueIdentifier);
        }
        Refresh();
    }

	/// <summary>
	/// Locking neither clears the flags nor calls Refresh, so the current look stays.
	/// </summary>
	public virtual void SetLocked(bool locked)
	{
		_isLocked = locked;
	}

    public virtual void OnHover(bool isOver)
    {
        // Hover feeds Update's pulse check as well as Refresh.
        _isHovered = isOver;
        if (isOver)
        {
            DebugLog("Hovered" + _uniqueIdentifier);
        }
        else
        {
            DebugLog("De-Hovered" + _uniqueIdentifier);
        }
        Refresh();
    }

    /// <summary>
    /// Discards its input, so the strings built by the callers have no effect.
    /// </summary>
    private void DebugLog(string log)
    {
    }
}
