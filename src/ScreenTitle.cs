/*
 * Runs the title screen. Awake redirects the Logo atlas to one matching the device resolution.
 * Start shows the fade overlay only while UIController reports the intro as not done, picks the
 * prompt text for the current control scheme, and puts the logo sprites into their hidden starting
 * pose. Submit moves forward, and Back opens an exit confirmation. The public Play*Audio and
 * StartIdleAnimation methods expose the sounds and the prompt reveal to other callers. OnDestroy
 * undoes the atlas redirect and the home-exit permission.
 */
using UnityEngine;

public class ScreenTitle : ScreenBase {
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UISprite oSausageText;
	public UISprite oBomber;
	public UISprite oBomberBack;
	public UISprite oSausage;
	public UISprite oWingLeft;
	public UISprite oWingRight;
	public UISprite oSpeedLines;
	public UISprite oFade;
	
	public AudioClip[] oSfx;
	
	public UILabel TapToStart;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////

	private static bool firstBoot = false;
	
	protected override void Awake ()
	{
		base.Awake ();
		OverwriteAtlas();
	}
	
	protected override void Start ()
	{
		InputManager.AllowExitToHome(true);
		
		// SetIntro(true) is called in the same branch, so the overlay appears only once. With no
		// UIController, the overlay stays hidden.
		if(UIController.GetInstance() != null && UIController.GetInstance().IsIntroDone()==false){
			UIController.GetInstance().SetIntro(true);
			oFade.gameObject.SetActive (true);
		}else{
			oFade.gameObject.SetActive (false);
		}
		
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller) {
			TapToStart.text = Localization.Get ("STR_TAP_TO_CONTINUE_CONTROLLER");
		} else {
			TapToStart.text = Localization.Get ("STR_TAP_TO_CONTINUE");
		}
		// The prompt starts inactive and fully transparent. StartIdleAnimation only activates it
		// and leaves its alpha untouched.
		TapToStart.gameObject.SetActive (false);
		TapToStart.alpha = 0;
		
		StartIntroAnimation();
		
		UICamera.selectedObject = gameObject;
		
		if(firstBoot){
			firstBoot = false;
			Time.timeScale = 0;
			startAnimation = RealTime.time+delayAnimation;
		}
		
		base.Start ();
	}
	
	private float delayAnimation = 0.5f;
	private float startAnimation;
	
	/// <summary>
	/// RealTime is used because scaled time stops advancing while timeScale is 0. Once real time
	/// passes startAnimation, the game clock is set running again.
	/// </summary>
	private void Update(){
		if(Time.timeScale == 0 && RealTime.time>startAnimation){
			Time.timeScale = 1;
		}
		if(InputManager.GetButtonDown ("Submit")) {
			OnClick ();
		}
	}

	protected override void OnDestroy ()
	{
		InputManager.AllowExitToHome(false);
		ResetAtlas();
		
		base.OnDestroy ();
	}
	
	private void OnClick(){
		SoundManager.PlaySfxById(SoundManager.Sfx.SELECT);
		
		MoveForward(string.Empty);
	}
	
	public override void ActionBack ()
	{
		UIController.GetInstance().LoadPopup("STR_EXIT_GAME_TITLE","STR_EXIT_GAME","STR_YES","STR_NO",GenPop.Type.RED,ExitApp);
	}
	
	/// <summary>
	/// Receives the popup's answer: yes quits the application, and no hands controller focus back
	/// to this screen.
	/// </summary>
	private void ExitApp(bool exit){
		if(exit){
			Application.Quit();
		}else{
			InputManager.SetDefaultControllerOject(gameObject);
		}
	}
	
	///////////
	
	public void StartIntroAnimation(){
		
		oSausageText.alpha = 0;
		
		oBomber.alpha = 0;
		oBomberBack.alpha = 0;
		oSausage.transform.localScale = Vector3.zero;
		oSpeedLines.transform.localScale = Vector3.zero;
		oWingLeft.transform.localScale = Vector3.zero;
		oWingRight.transform.localScale = Vector3.zero;
		
	}
	
	public void StartIdleAnimation(){
		TapToStart.gameObject.SetActive (true);
	}
	
	public void PlayTitle1Audio(){
		SoundManager.PlaySfx(oSfx[0],0.3f);
	}
	
	public void PlayTitle2Audio(){
		SoundManager.PlaySfx(oSfx[1],0.5f);
	}
	
	public void PlaySausageAudio(){
		SoundManager.PlaySfx(oSfx[2],1f);
	}
	
	public void PlayWingsAudio(){
		SoundManager.PlaySfx(oSfx[3],1f);
	}
	
	/// <summary>
	/// Device.Resolution is upper-cased and appended to the path, so the Logo atlas resolves to
	/// UI/Atlases/Logo_ plus that suffix. ResetAtlas points it back to Logo_SD.
	/// </summary>
	private void OverwriteAtlas() {
	    UIAtlas atlas = Resources.Load ("UI/Atlases/Logo", typeof(UIAtlas)) as UIAtlas;
	    UIAtlas replacement = Resources.Load ("UI/Atlases/Logo_" + Device.Resolution.ToUpper (), typeof(UIAtlas)) as UIAtlas;
	    atlas.replacement = replacement;
	}
	
	private void ResetAtlas() {
	    UIAtlas atlas = Resources.Load ("UI/Atlases/Logo", typeof(UIAtlas)) as UIAtlas;
	    UIAtlas replacement = Resources.Load ("UI/Atlases/Logo_SD", typeof(UIAtlas)) as UIAtlas;
	    atlas.replacement = replacement;
	}
	
}
