/*
 * Plays the intro as a sequence of panels framed by a film grain effect, driven by a small state
 * machine advanced in Update and by fade callbacks. Start zeroes the grain and scratch intensities
 * of the UI camera's NoiseAndScratches, and Update fades them up to their cached values, then
 * shows the first panel after a one second delay. Each ActionBack call advances one panel, and
 * when Panel reaches 5 the intro fades to black, whose callback starts the grain fade out, after
 * which the screen moves back. OnDestroy restores the grain values, the time scale and the panel
 * atlases.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ScreenIntro : ScreenBase
{
	/// <summary>
	/// FADE_IN_SCRIM has no Update branch; the screen waits there until the fade to black calls
	/// FadeCallback. DONE stops Update from calling MoveBackward again.
	/// </summary>
	private enum States
	{
		NONE,
		FADE_IN_FILM_GRAIN,
		ANIMATE,
		FADE_IN_SCRIM,
		FADE_OUT_FIM_GRAIN,
		DONE
	}

	/// <summary>
	/// Divisor for the grain step sizes: a cached intensity of 0.4 gives a step of 0.8.
	/// </summary>
	private const float filmGrainFadeDuration = 0.5f;

	public UILabel[] oLines;
	public UIWidget[] oPanels;
	public UISprite[] oScrims;
	public UISprite oScrim;
	public UISprite oSkip;

	/// <summary>
	/// Number of the panel the next NextPanel call handles: 1 to 4 show panels, 5 ends the intro,
	/// and it keeps counting past that with no effect.
	/// </summary>
	public int Panel = 1;
	private float delay = 1f;
	
	private NoiseAndScratches effect;
	/// <summary>
	/// Set when the initial delay runs out, so the first panel is shown and the fade from black is
	/// started a single time.
	/// </summary>
	private bool primed = false;
	/// <summary>
	/// Intensities read from the effect in Start; the fade in aims at them and OnDestroy writes
	/// them back.
	/// </summary>
	private float grainMin = 0f;
	private float grainMax = 0f;
	private float scratchMin = 0f;
	private float scratchMax = 0f;
	private States state = States.NONE;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Swap in the panel atlases for the current resolution.
		OverwriteAtlas();
	}
	
	
	protected override void Start()
	{
		// Get the UI camera.
		UIController controller = UIController.GetInstance();
		// The grain fade runs only when both the controller and the effect are found; each failure
		// path falls back to ANIMATE so the panels still play.
		if(controller != null)
		{
			state = States.FADE_IN_FILM_GRAIN;
			
			// Get the NoiseAndScratches script
			effect = controller.GetUICamera().GetComponent<NoiseAndScratches>();
			if(effect != null)
			{
				// Enable the effect for the next motion picture
				effect.enabled = true;
				
				// Cache the values.
				grainMin = effect.grainIntensityMin;
				grainMax = effect.grainIntensityMax;
				scratchMin = effect.scratchIntensityMin;
				scratchMax = effect.scratchIntensityMax;
				
				// Set them to 0f
				effect.grainIntensityMin = 0f;
				effect.grainIntensityMax = 0f;
				effect.scratchIntensityMin = 0f;
				effect.scratchIntensityMax = 0f;
			}
			else
			{ 
				state = States.ANIMATE;
				Debug.LogError("NoiseAndScratches component not found!");
			}
		}
		else
		{
			state = States.ANIMATE;
			Debug.LogError("UIController is null!");
		}
		
		// Finish by setting up the UI
		Time.timeScale = 0.8f;
		
		oSkip.alpha = 0f;
		for(int i = 0; i < oScrims.Length; i++)
		{
			//It's important to enable the objects first,
			//or UITweener components won't initialize,
			//and will produce NullReferenceExceptions!
			oScrims[i].gameObject.SetActive(true);
			oScrims[i].alpha = 1f;
		}
		for(int i = 0; i < oLines.Length; i++)
		{
			oLines[i].alpha = 0f;
		}
		for(int i = 0; i < oPanels.Length; i++)
		{
			// Panels start hidden; NextPanel activates them one at a time.
			oPanels[i].gameObject.SetActive(false);
		}
		// Counted down with the scaled Time.deltaTime, so at the 0.8 time scale set above this
		// takes 1.25 real seconds.
		delay = 1f;
		
		// Call the base behaviour
		base.Start();
	}
	
	private void Update()
	{
		// Film grain stuff
		if(state == States.FADE_IN_FILM_GRAIN)
		{
			// Animate the film grain
			float dt = 0f;
			// Step size is the target divided by filmGrainFadeDuration; with grainMin 0.2 the step
			// is 0.4.
			dt = grainMin / filmGrainFadeDuration;
			effect.grainIntensityMin = Utils.MoveTowardsTarget(effect.grainIntensityMin, grainMin, dt);
			
			dt = grainMax / filmGrainFadeDuration;
			effect.grainIntensityMax = Utils.MoveTowardsTarget(effect.grainIntensityMax, grainMax, dt);
			
			dt = scratchMin / filmGrainFadeDuration;
			effect.scratchIntensityMin = Utils.MoveTowardsTarget(effect.scratchIntensityMin, scratchMin, dt);
			
			dt = scratchMax / filmGrainFadeDuration;
			effect.scratchIntensityMax = Utils.MoveTowardsTarget(effect.scratchIntensityMax, scratchMax, dt);
			
			// Only the minimum grain is checked for arrival; the other three values are no longer
			// moved once the state changes.
			if(effect.grainIntensityMin == grainMin)
			{
				state = States.ANIMATE;
			}
		}
		else if(state == States.ANIMATE)
		{
			// Only 'primes' once.
			if(!primed)
			{
				// Delay before fading in and animating the panel
				delay -= Time.deltaTime;
				// Panel is reset to 1 before NextPanel so the first panel is shown even if
				// ActionBack advanced the counter during the delay.
				if(delay <= 0f)
				{
					// Reset and show the first panel
					Panel = 1;
					delay = 0f;
					primed = true;
					NextPanel();

	                UIController.GetInstance().FadeFromBlack(null);
				}
			}
		}
		else if(state == States.FADE_OUT_FIM_GRAIN)
		{
			// Animate the film grain; without the effect there is none to fade.
			float dt = 0f;
			// Steps use the same cached values as the fade in, but aim at zero.
			if(effect != null)
			{
				dt = grainMin / filmGrainFadeDuration;
				effect.grainIntensityMin = Utils.MoveTowardsTarget(effect.grainIntensityMin, 0f, dt);
				
				dt = grainMax / filmGrainFadeDuration;
				effect.grainIntensityMax = Utils.MoveTowardsTarget(effect.grainIntensityMax, 0f, dt);
				
				dt = scratchMin / filmGrainFadeDuration;
				effect.scratchIntensityMin = Utils.MoveTowardsTarget(effect.scratchIntensityMin, 0f, dt);
				
				dt = scratchMax / filmGrainFadeDuration;
				effect.scratchIntensityMax = Utils.MoveTowardsTarget(effect.scratchIntensityMax, 0f, dt);
			}
			
			// Leaving when the effect is missing keeps the screen from waiting on a value that
			// never changes, and DONE keeps MoveBackward from being called on later frames.
			if(effect == null || effect.grainIntensityMax == 0f)
			{
				state = States.DONE;
				MoveBackward();
			}
		}
	}

	private void FadeCallback()
	{
		// Ignores the callback unless End started this fade.
		if(state == States.FADE_IN_SCRIM)
		{
			state = States.FADE_OUT_FIM_GRAIN;
		}
	}

	public void End()
	{
		// Show the black screen
		state = States.FADE_IN_SCRIM;
		UIController.GetInstance().FadeToBlack(FadeCallback, false);
	}
	
	protected override void OnDestroy()
	{
		if(effect != null)
		{
			// Restores the values Start zeroed, so the camera's effect is left with the
			// intensities it had before the intro.
			effect.grainIntensityMin = grainMin;
			effect.grainIntensityMax = grainMax;
			effect.scratchIntensityMin = scratchMin;
			effect.scratchIntensityMax = scratchMax;
			
			effect.enabled = false;
		}
		
		// Undoes the 0.8 time scale set in Start.
		Time.timeScale = 1f;
		
		ResetAtlas();
		
		base.OnDestroy();
	}
	
	public void NextPanel()
	{
		// Panel 1 shows oPanels[0]; each later case hides the previous panel and shows the next,
		// e.g. Panel 3 hides oPanels[1] and shows oPanels[2]. Panel 5 ends the intro, and larger
		// values fall to default.
		switch(Panel)
		{
		case 1:
			oPanels[0].gameObject.SetActive(true);
			break;
		case 2:
			oPanels[0].gameObject.SetActive(false);
			oPanels[1].gameObject.SetActive(true);
			break;
		case 3:
			oPanels[1].gameObject.SetActive(false);
			oPanels[2].gameObject.SetActive(true);
			break;
		case 4:
			oPanels[2].gameObject.SetActive(false);
			oPanels[3].gameObject.SetActive(true);
			break;
		case 5:
			End();
			break;
		default:
			break;
		}
		
		// Incremented in every case, including 5 and beyond.
		Panel++;
	}
	
	private void OverwriteAtlas()
	{
		UIAtlas atlas = null;
		UIAtlas replacement = null;
		// Covers Panel_01 to Panel_03; each base atlas is pointed at the copy whose name ends in
		// the device resolution in upper case.
		for(int i = 1; i < 4; i++)
		{
			atlas = Resources.Load("UI/Atlases/Panel_0" + i.ToString(), typeof(UIAtlas)) as UIAtlas;
			replacement = Resources.Load("UI/Atlases/Panel_0" + i.ToString() + "_" + Device.Resolution.ToUpper(), typeof(UIAtlas)) as UIAtlas;
			atlas.replacement = replacement;
		}
	}
	
	private void ResetAtlas()
	{
		UIAtlas atlas = null;
		UIAtlas replacement = null;
		// Points the same three atlases at their _SD copies.
		for(int i = 1; i < 4; i++)
		{
			atlas = Resources.Load("UI/Atlases/Panel_0" + i.ToString(), typeof(UIAtlas)) as UIAtlas;
			replacement = Resources.Load("UI/Atlases/Panel_0" + i.ToString() + "_SD", typeof(UIAtlas)) as UIAtlas;
			atlas.replacement = replacement;
		}		
	}
	
	public override void ActionBack()
	{
		// The back input steps the intro forward one panel.
		NextPanel();
	}

}
