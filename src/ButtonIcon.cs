/*
 * An icon button whose message and sprites come from inspector fields in Awake; OverrideIcon can
 * swap the sprites later.
 */
using UnityEngine;

public class ButtonIcon : ButtonBase
{
    public string IconName;
    public string IconNamePress;
    public string FunctionName;

    bool _isStarted = false;

    protected override void Awake()
    {
        base.Awake();

        _functionName = FunctionName;
        // A normal sprite set through OverrideIcon before Awake is kept, but the pressed sprite is
        // always replaced by IconNamePress.
        if (_spriteName == null)
            _spriteName = IconName;
        _spriteNamePress = IconNamePress;
        _sfx = SoundManager.Sfx.SELECT;
        _isStarted = true;

        Refresh();
    }

    public void OverrideIcon(string normal, string pressed)
    {
        _spriteName = normal;
        _spriteNamePress = pressed;
        // Before Awake this only stores the names, and Awake applies them through Refresh.
        if(_isStarted)
        {
            Refresh();
        }
    }
}
