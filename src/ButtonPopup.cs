/*
 * A popup button whose type picks its sprites, sound and label outline colour. RED gets red
 * sprites and the cancel sound, and anything else gets green sprites and the select sound.
 * Inspector fields give the message name and the starting type in Awake, and SetType and SetLabel
 * change these later.
 */
using UnityEngine;

public class ButtonPopup : ButtonBase
{
    public enum ButtonType { GREEN, RED };

    public string       FunctionName;
    public ButtonType   Type;

    protected override void Awake()
    {
        base.Awake();

        _functionName = FunctionName;
        SetType(Type);
        UpdateUniqueIdentifier();
    }

    public void SetType(ButtonType type)
    {
        Type = type;

        // Only RED is tested, so GREEN and any other value take the green branch.
        if(Type == ButtonType.RED)
        {
            _spriteName = "gen_button_red";
            _spriteNamePress = "gen_button_red_press";

            _sfx = SoundManager.Sfx.CANCEL;

            SetLabelEffectColor(new Color(0.51f, 0.13f, 0.13f));
        }
        else
        {
            _spriteName = "gen_button";
            _spriteNamePress = "gen_button_press";

            _sfx = SoundManager.Sfx.SELECT;

            SetLabelEffectColor(new Color(0.16f, 0.39f, 0.11f));
        }

        // Refresh applies the newly chosen sprite names at once.
        Refresh();
    }

    private void SetLabelEffectColor(Color color)
    {
        // Only the first UILabel found on this object or its children changes, and if none is
        // found nothing changes.
        UILabel label = transform.GetComponentInChildren<UILabel>();
        if(label != null) label.effectColor = color;
    }
    
    public void SetLabel(string text)
    {
        UILabel label = transform.GetComponentInChildren<UILabel>();
        if(label != null) label.text = text;
        
        UpdateUniqueIdentifier();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    private void UpdateUniqueIdentifier()
    {
    }
}
