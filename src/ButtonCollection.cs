/*
 * A list button that sends ActionSelect with the select sound. It switches between three looks: a
 * plain label; a currency label with its icon; or a static label alone, with no frame or overlay.
 * Under the controller scheme, selecting or hovering also sends Center upward so an ancestor can
 * bring the button into view.
 */
using UnityEngine;

public class ButtonCollection : ButtonBase
{
    public UILabel oLabel;
    public UILabel oStaticLabel;
    public UILabel oCurrencyLabel;
    public UISprite oCurrency;
    public UISprite oFrame;
    public UISprite oOverlay;

	protected override void Awake()
	{
		base.Awake ();
        
        _functionName = "ActionSelect";
		_spriteName = "gen_button";
		_spriteNamePress = "gen_button_press";
        _sfx = SoundManager.Sfx.SELECT;
	}

    /// <summary>
    /// Each Show method null-checks the labels but requires oCurrency, oFrame and oOverlay to be
    /// assigned.
    /// </summary>
    public void ShowButton()
    {
        if (oLabel != null)
            oLabel.gameObject.SetActive(true);

        if (oStaticLabel != null)
            oStaticLabel.gameObject.SetActive(false);

        if (oCurrencyLabel != null)
            oCurrencyLabel.gameObject.SetActive(false);

        oCurrency.enabled = false;
        oFrame.enabled = true;
        oOverlay.enabled = true;
    }

    public void ShowCurrencyButton()
    {
        if (oLabel != null)
            oLabel.gameObject.SetActive(false);

        if (oStaticLabel != null)
            oStaticLabel.gameObject.SetActive(false);

        if (oCurrencyLabel != null)
            oCurrencyLabel.gameObject.SetActive(true);

        oCurrency.enabled = true;
        oFrame.enabled = true;
        oOverlay.enabled = true;
    }

    public void ShowStaticLabel()
    {
        if (oLabel != null)
            oLabel.gameObject.SetActive(false);

        if (oStaticLabel != null)
            oStaticLabel.gameObject.SetActive(true);

        if (oCurrencyLabel != null)
            oCurrencyLabel.gameObject.SetActive(false);

        oCurrency.enabled = false;
        oFrame.enabled = false;
        oOverlay.enabled = false;
    }

    public override void OnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);

        if (isSelected && UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            // Sent without DontRequireReceiver, so Unity logs an error if no ancestor handles
            // Center.
            SendMessageUpwards("Center", this.gameObject);
        }
    }

    public override void OnHover(bool isOver)
    {
        base.OnHover(isOver);

        if (isOver && UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            SendMessageUpwards("Center", this.gameObject);
        }
    }
}
