using UnityEngine;

/// <summary>
/// The script that controls and manages the main HUD.
/// </summary>
public class ScreenHUD : ScreenBase
{
	/// <summary>
	/// The delay (in seconds) before it can go up again.
	/// </summary>
	private const float _cooldownDuration = 0.5f;
	/// <summary>
	/// A cosmetic value that determines how fast the alpha 
	/// value animates to its target.
	/// </summary>
	private const float alphaSpeed = 2.0f;

	/// <summary>
	/// The begin run.
	/// </summary>
	public UIWidget BeginRun;

	/// <summary>
	/// The load atomic
	/// </summary>
	public UIWidget LoadAtomic;
	/// <summary>
	/// The pilot picture.
	/// </summary>
	public UITexture Pilot;
	/// <summary>
	/// The label that displays the score.
	/// </summary>
	public UILabel Score;
	/// <summary>
	/// The loadout.
	/// </summary>
	public UISprite[] Ammo;
	/// <summary>
	/// The next bomb.
	/// </summary>
	public UISprite NextAmmo;
	/// <summary>
	/// The pause button that is displayed when controllers are connected.
	/// </summary>
	public GameObject oPause;
	/// <summary>
	/// The button to quickly fast forward the game.
	/// </summary>
	public GameObject oFastForward;
	/// <summary>
	/// The sound that is played when you cash in a must drop bomb.
	/// </summary>
	public AudioClip oBombBonus;

	/// <summary>
	/// Target alpha the begin button eases toward: 0.2 while the camera is being panned, 1
	/// otherwise.
	/// </summary>
	private float alphaTarget = 1.0f;

	/// <summary>
	/// The target score.
	/// </summary>
	private int _targetScore = 0;
	/// <summary>
	/// The current score.
	/// </summary>
	private int _currentScore = 0;
	/// <summary>
	/// The loadout count.
	/// </summary>
	private int _loadoutCount = 0;
	/// <summary>
	/// The alpha value for the atomic load button.
	/// </summary>
	private float _atomicAlpha = 0f;
	/// <summary>
	/// The box collider.
	/// </summary>
	private BoxCollider _boxCollider;
	/// <summary>
	/// The cooldown before the begin button fades back in.
	/// </summary>
	private float _upCooldown = 0f;
	/// <summary>
	/// Initial Start function.
	/// </summary>
	protected override void Start ()
	{
		// Set up the pan delegate
		CameraController.SetPanDelegate(HandleCameraPan);

		// Cache the collider
		_boxCollider = GetComponent<BoxCollider>();

		// Call the main Reset function
		Reset();

		// Call the base Start function
		base.Start();
	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		// Prepare the alpha for the begin and atomic buttons.
		_atomicAlpha = 1f;
		
		// Reset the loadout
		_loadoutCount = 0;
		
		// Hide the begin and atomic buttons and disable the pilot.
		BeginRun.gameObject.SetActive(false);
		// Reset leaves the atomic alpha factor at 1; OnReadyForRun later sets it from the stored
		// atomic count.
		LoadAtomic.gameObject.SetActive(false);
		Pilot.enabled = false;
		
		oFastForward.gameObject.SetActive(false);
		
		// Disable all the ammunition
		for(int i = 0; i < Ammo.Length; i++)
		{
			// Only the sprites are disabled; SetLoadout re-enables the ones the next payload
			// fills.
			Ammo[i].enabled = false;
		}
		
		// Set the score to 0
		SetScore(0);
	}
	
	/// <summary>
	/// Behaviour Update. Updates the score and attentuates the begin button 
	/// based on the current camera state.
	/// </summary>
	private void Update ()
	{
		// The score roll-up and the begin-button fade both run on Time.deltaTime, so fast forward
		// speeds them up too.
		UpdateScore();
		UpdateBeginRun();
		
		if(InputManager.GetButtonDown("DropBomb"))
		{
			// The drop button is ignored while the briefing is open, so closing it cannot also
			// drop a bomb.
			if(!UIController.GetInstance().IsMissionBriefingShowing())
			{
	        	if(GameLogic.GetInstance().currentState == GameLogic.State.Attacking)
	        	{
	            	OnClick();
	        	}
			}
		}
	}
	
	/// <summary>
	/// Logic for pressing the pause button.
	/// </summary>
	public void ActionPause()
	{
		// Pause and back share one toggle: the same input either opens the pause screen or
		// resumes.
		ActionBack();
	}
	
	/// <summary>
	/// Logic for pressing the home/menu button.
	/// </summary>
	public override void ActionBack()
	{
		if(UIController.GetInstance().InPause())
		{
			// Restore controller hover before leaving the pause screen, so focus lands back on a
			// HUD button.
			OnResume();
			UIController.GetInstance().MoveBackward();
		}
		else
		{
			UIController.GetInstance().MoveForward("pause");
		}
	}
	
	/// <summary>
	/// Post-Callback for the Mission Briefing Close Button
	/// </summary>
	public void OnBriefingClose()
	{
		UICamera.hoveredObject = BeginRun.gameObject;
	}
	
	/// <summary>
	/// Logic for pressing the Begin Run button.
	/// </summary>
	private void ActionBeginRun()
	{
		GameLogic.GetInstance().BeginRun();
	}
	
	/// <summary>
	/// Logic for pressing the Load Atomic button.
	/// </summary>
	private void ActionLoadAtomic()
	{
		UIController.GetInstance().LoadPopup("STR_ARE_YOU_SURE", "STR_ATOMIC_CONFIRM",
			"STR_YES", "STR_NO", GenPop.Type.RED, OnLoadAtomic);
	}
	
	/// <summary>
	/// Post-Callback for launching a mission.
	/// </summary>
	public void OnBeginRun()
	{
		// The collider is off during prep (see OnReadyForRun) and is switched back on once the run
		// starts.
		_boxCollider.enabled = true;
		BeginRun.gameObject.SetActive(false);
		LoadAtomic.gameObject.SetActive(false);
		Pilot.enabled = false;
	}

	/// <summary>
	/// Post-Callback for finishing a mission's prep phase.
	/// </summary>
	public void OnReadyForRun()
	{
		// Show the begin and atomic buttons and then
		// select the ScreenHUD.cs object.
		BeginRun.gameObject.SetActive(true);
		LoadAtomic.gameObject.SetActive(true);
		// Locks the atomic button and halves its alpha when the player has none left.
		SetAtomicLoad(ProgressManager.GetAtomic());

		if(!UIController.GetInstance().IsMissionBriefingShowing())
			UICamera.hoveredObject = BeginRun.gameObject;

		// Disable the collider.
		_boxCollider.enabled = false;
		
		// Show the pilot.
		Pilot.enabled = true;
	}
	
	/// <summary>
	/// Modifies the end score.
	/// </summary>
	public void SetScore(int scoreValue)
	{
		// Zero is set at once rather than animated, so a reset never shows the old score counting
		// down.
		if(scoreValue == 0)
		{
			// Hammer it
			_targetScore = _currentScore = scoreValue;
			Score.text = _currentScore.ToString();
		}
		else
		{
			// Set the score and let the numbers roll
			_targetScore = scoreValue;
		}
	}

	/// <summary>
	/// Animates the score.
	/// </summary>
	private void UpdateScore()
	{
		// Closes 10% of the gap each frame and snaps when the gap is under 10. Example: 0 to 1000
		// shows 100, then 190, then 271; near the end it snaps from 991 to 1000.
		if(_currentScore != _targetScore)
		{
			// Do some numbers
			if(Mathf.Abs(_targetScore - _currentScore) < 10)
			{
				_currentScore = _targetScore;
			}
			else
			{
				_currentScore = (int)Mathf.Lerp(_currentScore, _targetScore, 0.1f);
			}

			// Set the text.
			Score.text = _currentScore.ToString("n0");
		}
	}

	/// <summary>
	/// Sets the loadout.
	/// </summary>
	/// <param name='payload'>
	/// Payload.
	/// </param>
	public void SetLoadout(GameObject[] payload)
	{
		// Cache the loadout count.
		_loadoutCount = payload.Length;

		// Enable the appropriate UI elements to display the loadout.
		for(int i = 0; i < Ammo.Length; i++)
		{
			// Icons beyond the ammo slots are not shown; unused slots are hidden.
			if(i < _loadoutCount)
			{
				// Get the SausageBase behaviour
				SausageBase behaviour = payload[i].GetComponent<SausageBase>();
				
				// Setup the icon.
				Ammo[i].spriteName = behaviour.IconFile;
				
				// Enable it just in case it was previously disabled.
				Ammo[i].enabled = true;
				
				// Setup the upcoming bomb.
				if(i == 0)
				{
					// Slot 0 is the next bomb to fall, so its icon is copied to the preview
					// sprite.
					NextAmmo.spriteName = behaviour.IconFile;
				}
			}
			else
			{
				// Turn the other ones off
				Ammo[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Drops the bomb.
	/// </summary>
	public void DropBomb()
	{
		// Start at the back of the remaining bombs, and turn off the first one we find.
		for(int i = Ammo.Length - 1; i >= 0; i--)
		{
			// Bombs leave from the highest enabled slot; CashInBomb reverses its index against the
			// same order.
			if(Ammo[i].enabled)
			{
				Ammo[i].enabled = false;
				break;
			}
		}
	}

	/// <summary>
	/// Shows the fast forward button.
	/// </summary>
	/// <param name='show'>
	/// If set to <c>true</c>, the button is shown.
	/// </param>
	public void ShowFastForward(bool show)
	{
		oFastForward.gameObject.SetActive(show);
		
		if(show && UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			UICamera.hoveredObject = oFastForward;
			UICamera.selectedObject = oFastForward;
		}
	}
	
	/// <summary>
	/// Cashes the in bomb.
	/// </summary>
	/// <param name='points'>
	/// The amount of points earned for this bonus.
	/// </param>
	/// <param name='index'>
	/// The index of the bomb that was a must drop.
	/// </param>
	public void CashInBomb(int points, int index)
	{
		// Reverse the index against the slots shown
		index = Mathf.Min(_loadoutCount, Ammo.Length) - 1 - index;
		
		// Example: with 4 bombs, index 0 maps to slot 3. A bomb with no slot of its own goes
		// negative and is skipped.
		if(index >= 0)
		{
			// Turn off the appropriate ammo bomb
			Ammo[index].enabled = false;
			
			GameObject bubble = ObjectPool.GetInstance().GetObjectForType("PointsBubble", false);
			// The bubble spawns at the slot's position before that slot is reused.
			bubble.GetComponent<PointsBubble>().SetScore(null, points, Ammo[index].transform.position, true);
			
			// Play the sfx
			SoundManager.PlaySfx(oBombBonus);
		}
	}
	
	/// <summary>
	/// Raises the click event for dropping a bomb.
	/// </summary>
	private void OnClick()
	{
		// Check the condition of the game
		if(UIController.GetInstance().InGame() && !BeginRun.gameObject.activeSelf)
		{
			// The HUD sprite is only cleared when game logic accepts the drop, so the count stays
			// in step.
			if(GameLogic.GetInstance().DropBomb())
			{
				// Drop it...
				DropBomb();
			}
		}
	}

	public void MissionCompleted(bool won)
	{
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		// Free the camera delegate
		CameraController.SetPanDelegate(null);

		// Finish off with the BASE!
		base.OnDestroy();
	}

	/// <summary>
	/// Actions the fast forward.
	/// </summary>
	/// <param name='isPressed'>
	/// If set to <c>true</c>, the button is actively being held down.
	/// </param>
	private void ActionFastForward(bool isPressed)
	{
		if(isPressed)
		{
			// Speed is tied to the press state, so releasing the button always restores normal
			// time.
			Time.timeScale = 3f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Raises the resume event from the PausePopup.
	/// </summary>
	public void OnResume()
	{
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			if(BeginRun.gameObject.activeSelf)
			{
				UICamera.hoveredObject = BeginRun.gameObject;
			}
			else if(oFastForward.gameObject.activeSelf)
			{
				UICamera.hoveredObject = oFastForward.gameObject;
			}
		}
	}
	
	/// <summary>
	/// Hides the buttons for tutorial.
	/// </summary>
	public void HideForTutorial()
	{
		BeginRun.gameObject.SetActive(false);
		LoadAtomic.gameObject.SetActive(false);
	}

	/// <summary>
	/// Raises the load atomic event.
	/// </summary>
	/// <param name='confirm'>
	/// If set to <c>true</c>, we pressed yes.
	/// </param>
	private void OnLoadAtomic(bool confirm)
	{
		if(confirm)
		{
			GameLogic.GetInstance().LoadAtomic();
	        int atomic = ProgressManager.GetAtomic();
	        ProgressManager.SetAtomic(atomic-1);
	        // Locked straight away so the same confirm cannot spend a second atomic.
	        LoadAtomic.GetComponent<ButtonPopup>().SetLocked(true);
	        _atomicAlpha = 0.5f;
	        LoadAtomic.alpha = _atomicAlpha;
			
			// Controller focus moves to the begin button after confirming and stays on the atomic
			// button after cancelling.
			InputManager.SetDefaultControllerOject(BeginRun.gameObject);
		}
		else
		{
			InputManager.SetDefaultControllerOject(LoadAtomic.gameObject);
		}
	}

	/// <summary>
	/// Sets the atomic load state.
	/// </summary>
	/// <param name='count'>
	/// Count.
	/// </param>
	private void SetAtomicLoad(int count)
	{
		if (count > 0) 
			_atomicAlpha = 1f;
		else
			_atomicAlpha = 0.5f;
		
		LoadAtomic.GetComponent<ButtonPopup>().SetLocked(count <= 0);
		LoadAtomic.alpha = _atomicAlpha;
	}
	
	/// <summary>
	/// Raised when the CameraController pans. Affects the alpha of the begin button.
	/// </summary>
	/// <param name='touch'>
	/// If set to <c>true</c>, a panning touch has occured.
	/// </param>
	void HandleCameraPan(bool touch)
	{
		if(touch)
		{
			// Record the drop off.
			alphaTarget = 0.2f;
			// Holds the button faded for half a second after the last pan touch before it fades
			// back up.
			_upCooldown = _cooldownDuration;
		}
		else if(BeginRun.alpha == alphaTarget)
		{
			// Go back up.
			alphaTarget = 1f;
		}
	}
	
	/// <summary>
	/// Updates the begin button alpha.
	/// </summary>
	private void UpdateBeginRun()
	{
		// Should we fade it?
		if (BeginRun.alpha > alphaTarget)
		{
			BeginRun.alpha -= alphaSpeed * Time.deltaTime;
			BeginRun.alpha = Mathf.Max(BeginRun.alpha, alphaTarget);
			
			// Scaling by _atomicAlpha keeps a locked atomic button at half the begin button's
			// alpha. Example: target 0.2 gives 0.1.
			LoadAtomic.alpha -= alphaSpeed * Time.deltaTime * _atomicAlpha;
			LoadAtomic.alpha = Mathf.Max(LoadAtomic.alpha, alphaTarget * _atomicAlpha);
		}
		// Should we make it solid?
		else if (BeginRun.alpha < alphaTarget)
		{
			// Check the cooldown
			if(_upCooldown > 0f)
			{
				_upCooldown -= Time.deltaTime;
			}
			else
			{
				// Make it solid!
				BeginRun.alpha += alphaSpeed * Time.deltaTime;
				BeginRun.alpha = Mathf.Min(BeginRun.alpha, alphaTarget);
				
				LoadAtomic.alpha += alphaSpeed * Time.deltaTime * _atomicAlpha;
				LoadAtomic.alpha = Mathf.Min(LoadAtomic.alpha, alphaTarget * _atomicAlpha);
			}
		}
	}
}
