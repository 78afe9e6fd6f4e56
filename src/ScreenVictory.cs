/*
 * Shows the victory message. Awake sets the label text and hides the button and container.
 * ShowText reveals the container and types out a localized string, and ShowForward reveals the
 * button.
 */
using UnityEngine;

public class ScreenVictory : ScreenBase {
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UILabel Label1;
	public UIWidget ForwardButton1;
	public UIWidget Container;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////

	protected override void Awake(){
		Label1.text = Localization.Get ("STR_VICTORY_RELISHTONIA");
		ForwardButton1.gameObject.SetActive(false);
		Container.gameObject.SetActive(false);
	}

	private void Update () {
		
	}
	
	public void ShowText(string text){
		Container.gameObject.SetActive(true);
		Label1.gameObject.GetComponent<Typewriter>().ResetToBeginning(Localization.Get (text));
	}
	
	public void ShowForward(){
		ForwardButton1.gameObject.SetActive(true);
	}
	
	public void ActionForward(){
		// Inputs are disabled first. FadeToBlack is then given StartLoading as its callback, and
		// StartLoading calls MoveForward with "next".
		InputManager.DisableInputs();
		
		UIController.GetInstance().FadeToBlack(this.StartLoading, true);
	}
	
	public void StartLoading(){
		MoveForward("next");
	}
	
}
