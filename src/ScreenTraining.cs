/*
 * Presents a four-step tutorial panel. Each ShowStepN records the step number, shows the pilot
 * image and only that step's container, hides that step's forward button, and restarts its
 * Typewriter label with a localized string. ShowForward later reveals the button of whichever step
 * is current. ActionForward passes the press on to the Forward delegate that the owner assigns.
 * Awake hides everything, so step stays 0 until a ShowStep call.
 */
using UnityEngine;

public class ScreenTraining : MonoBehaviour {
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UITexture Pilot;
	public UIWidget Step1;
	public UIWidget Step2;
	public UIWidget Step3;
	public UIWidget Step4;
	public UILabel Label1;
	public UILabel Label2;
	public UILabel Label3;
	public UILabel Label4;
	public UIWidget ForwardButton1;
	public UIWidget ForwardButton2;
	public UIWidget ForwardButton3;
	public UIWidget ForwardButton4;
	public UIWidget Tapper;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public System.Action Forward;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private int step;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void Awake(){
		HideSteps();
	}

	private void Start(){
	}
	
	private void Update () {
		
	}
	
	public void ShowStep1(){
		step = 1;
		Pilot.enabled = true;
		ForwardButton1.gameObject.SetActive(false);
		Step1.gameObject.SetActive(true);
		Step2.gameObject.SetActive(false);
		Step3.gameObject.SetActive(false);
		Step4.gameObject.SetActive(false);
		
		Label1.gameObject.GetComponent<Typewriter>().ResetToBeginning(Localization.Get ("STR_TRAINING_1"));
	}
	
	public void ShowStep2(){
		step = 2;
		Pilot.enabled = true;
		ForwardButton2.gameObject.SetActive(false);
		Step1.gameObject.SetActive(false);
		Step2.gameObject.SetActive(true);
		Step3.gameObject.SetActive(false);
		Step4.gameObject.SetActive(false);
		
		Label2.gameObject.GetComponent<Typewriter>().ResetToBeginning(Localization.Get ("STR_TRAINING_2"));
	}
	
	public void ShowStep3(){
		step = 3;
		Pilot.enabled = true;
		ForwardButton3.gameObject.SetActive(false);
		Step1.gameObject.SetActive(false);
		Step2.gameObject.SetActive(false);
		Step3.gameObject.SetActive(true);
		Step4.gameObject.SetActive(false);
		
		// Under the controller scheme, the tapper hint is turned -90 degrees about Z and the
		// controller wording is used. Otherwise the rotation is reset to zero.
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller) {
			Tapper.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, -90));
			Label3.gameObject.GetComponent<Typewriter>().ResetToBeginning(Localization.Get ("STR_TRAINING_3_CONTROLLER"));
		} else {
			Tapper.transform.localRotation = Quaternion.Euler (Vector3.zero);
			Label3.gameObject.GetComponent<Typewriter>().ResetToBeginning(Localization.Get ("STR_TRAINING_3"));
		}
		
		// The tapper stays hidden until ShowTapper is called.
		Tapper.gameObject.SetActive (false);
	}
	
	public void ShowStep4(){
		step = 4;
		Pilot.enabled = true;
		ForwardButton4.gameObject.SetActive(false);
		Step1.gameObject.SetActive(false);
		Step2.gameObject.SetActive(false);
		Step3.gameObject.SetActive(false);
		Step4.gameObject.SetActive(true);
		
		Label4.gameObject.GetComponent<Typewriter>().ResetToBeginning(Localization.Get ("STR_TRAINING_4"));
	}
	
	public void HideSteps(){
		step = 0;
		Pilot.enabled = false;
		ForwardButton1.gameObject.SetActive(false);
		ForwardButton2.gameObject.SetActive(false);
		ForwardButton3.gameObject.SetActive(false);
		ForwardButton4.gameObject.SetActive(false);
		Step1.gameObject.SetActive(false);
		Step2.gameObject.SetActive(false);
		Step3.gameObject.SetActive(false);
		Step4.gameObject.SetActive(false);
	}

	public void ActionForward(){
		// When no Forward delegate is assigned, a forward press does nothing.
		if(Forward != null){
			Forward();
		}
	}
	
	public void ShowForward(){
		// Reveals the forward button for the current step. For example, step 3 activates
		// ForwardButton3 and makes it UICamera's hovered object. Step 1 gets the button but no
		// hover, and step 0 shows nothing.
		switch(step){
		case 1:
			ForwardButton1.gameObject.SetActive(true);
			break;
		case 2:
			ForwardButton2.gameObject.SetActive(true);
			UICamera.hoveredObject = ForwardButton2.gameObject;
			break;
		case 3:
			ForwardButton3.gameObject.SetActive(true);
			UICamera.hoveredObject = ForwardButton3.gameObject;
			break;
		case 4:
			ForwardButton4.gameObject.SetActive(true);
			UICamera.hoveredObject = ForwardButton4.gameObject;
			break;
		}	
	}
	
	public void ShowTapper(){
		Tapper.gameObject.SetActive (true);
	}
	
}
