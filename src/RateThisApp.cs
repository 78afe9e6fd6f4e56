/*
 * A rating prompt whose buttons forward to RateThisAppManager. Back counts as "later", and with a
 * controller the Yes button starts selected.
 */
using UnityEngine;

public class RateThisApp : ScreenBase {

	public UISprite Yes;
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller) {
			UICamera.selectedObject = Yes.gameObject;
		}
	}
	
	public void ActionRate() {
		RateThisAppManager.RateThisApp();
	}
	
	public override void ActionBack() {
		ActionLater();
	}
	
	public void ActionLater() {
		RateThisAppManager.RemindLater();
	}
	
	public void ActionNever() {
		RateThisAppManager.DontAskAgain();
	}
}
