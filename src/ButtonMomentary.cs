/*
 * A button whose icon names come from inspector fields and which, besides the base click handling,
 * forwards each press and release as a bool message to its target's ancestors.
 */
using UnityEngine;

public class ButtonMomentary : ButtonBase
{
    public string IconName;
    public string IconNamePress;
    public string PressFunction;

    private bool _isStarted = false;

    private string _pressFunction;

    protected override void Awake() 
    {
        base.Awake();
        _pressFunction = PressFunction;

        // Only a null sprite name is replaced by IconName.
        if(_spriteName == null)
        {
            _spriteName = IconName;
        }

        _spriteNamePress = IconNamePress;

        _sfx = SoundManager.Sfx.SELECT;

        _isStarted = true;
        Refresh();
    }

    public void OverrideIcon(string name)
    {
        _spriteName = name;

        // Before Awake has run the new name is only stored, and Awake's own Refresh applies it.
        if(_isStarted)
        {
            Refresh();
        }
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if(!string.IsNullOrEmpty(_pressFunction))
        {
            // DontRequireReceiver lets the message go unanswered without an error.
            _target.SendMessageUpwards(_pressFunction, isPressed, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
}
