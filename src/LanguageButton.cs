/*
 * A selectable language entry. SetLanguage shows a display text and keeps a language code, which
 * also becomes the button's unique identifier. Check and Uncheck toggle a checkmark, and clicks
 * send the ActionSelect message.
 */
using UnityEngine;

public class LanguageButton : ButtonBase
{
    // Public   
    public UISprite     Checkmark;

    // Private
    private bool    _isStarted = false;
    private string  _language;

    protected override void Awake()
    {
        base.Awake();

        _functionName   = "ActionSelect";

        // Only a null sprite name gets the default.
        if(_spriteName == null)
        {
            _spriteName = "gen_button";
        }

        _spriteNamePress= "gen_button_press";

        _sfx            = SoundManager.Sfx.SELECT;

        _isStarted      = true;
        Refresh();
    }

    // Sets the text label
    public void SetLanguage(string text, string language)
    {
        UILabel label = transform.GetComponentInChildren<UILabel>();
        if(label != null) label.text = text;

        _language = language;
        _uniqueIdentifier = _language;
    }

    public string GetLanguage()
    {
        return _language;
    }

    public void Check()
    {
        Checkmark.enabled = true;
        // Refresh is skipped until Awake has set the sprite names.
        if(_isStarted) Refresh();
    }

    public void Uncheck()
    {
        Checkmark.enabled = false;
        if(_isStarted) Refresh();
    }
}
