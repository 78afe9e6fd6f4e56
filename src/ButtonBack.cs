/*
 * A back button that sends ActionBack with the cancel sound and nav sprites.
 */
using UnityEngine;

public class ButtonBack : ButtonBase
{
	protected override void Awake()
	{
		base.Awake ();
		
		_functionName = "ActionBack";
		_spriteName = "nav_btn_off";
		_spriteNamePress = "nav_btn_on";
		_sfx = SoundManager.Sfx.CANCEL;
	}
}
