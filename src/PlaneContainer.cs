/*
 * Shows one plane as a medal in the collection screen. SetInfo instantiates the plane's prefab
 * under Preview and schedules a staggered slide-up. Refresh colours the medal and picks the button
 * mode from two checks: whether the plane is the current bomber, and whether it is unlocked.
 * Update re-runs Refresh whenever the selection changes elsewhere. Pressing a locked plane makes
 * the parent ScreenCollection hide all plane previews while a purchase popup is open;
 * PopupCallback or UnlockPlane shows them again and returns controller focus to this medal's
 * button.
 */
using UnityEngine;

public class PlaneContainer : MonoBehaviour {
	public UIWidget Preview;
	public UILabel Name;
	public UISprite NameBar;
	public ButtonCollection Select;
	public UIWidget Sky;
	public UIWidget Locked;
	public UILabel UnlockAt;
	
	private Planes.PlaneInfo _info;
	private bool _isSelected;
	private GameObject _plane;
	
	/// <summary>
	/// Set by SetInfo; the popup paths call back into it, so SetInfo must run before ActionSelect.
	/// </summary>
	private ScreenCollection _parent;
	
	private float _targetY;
	private float _startTime;
	
	private bool _isUnlocked = true;
	
	private float _startDelay = 0.2f;
	
	// Use this for initialization
	void Awake () {
		_info = null;
		_parent = null;
		
		TweenPosition tp = Preview.GetComponent<TweenPosition>();
		// A random duration per medal keeps the Preview tweens out of step with each other.
		tp.duration = Random.Range (1.0f, 2.0f);
	}
	
	public void SetInfo(Planes.PlaneInfo info, ScreenCollection parent, int index, float targetY, int totalIndex) {
		_info = info;
		_parent = parent;
		_targetY = targetY;
		// With totalIndex 4 the medal starts rising 0.8 s after SetInfo.
		_startTime = Time.time + (_startDelay * totalIndex);
		
		GameObject resource = (GameObject)Resources.Load ("LevelObjects/" + info.Key);
		_plane = Instantiate (resource);
		_plane.transform.parent = Preview.transform;
		_plane.transform.localPosition = Vector3.zero;
		
		// A larger Size gives a smaller preview: Size 1 scales by 95, Size 5 by 55.
		_plane.transform.localScale = Vector3.one * (55 + (5 - _info.Size) * 10);
		
		UITweener tw = GetComponent<UITweener>();
		
		// index counts planes only, so the appear tween is delayed 0.1 s per plane.
		tw.delay = index * 0.1f;
		
		GetComponent<UISprite>().alpha = 0.0f;
		
		Refresh();
	}
	
	void Refresh() {
	
		Color disabled = new Color(0.75f,0.75f,0.75f,1.0f);
		Color plane = Color.white;
		Color sky = Color.white;
	
		_isSelected = GameLogic.GetInstance().IsBomberType(_info.Key);
		_isUnlocked = ProgressManager.IsPlaneUnlocked(_info.Key, _info.Price);
		
		// An unlocked plane reports full progress for the achievement keyed by its Key.
		if(_isUnlocked) {
			AchievementsAndLeaderboards.RefreshAchievement(_info.Key, 100);
		}
		
		if(_isUnlocked) {
			Name.text = Localization.Get(_info.Name);
		} else {
			Name.text = Localization.Get("STR_LOCKED");
			UnlockAt.text = Utils.FormatLargeInteger(_info.Price);
		}
			
				
		// The selected plane is drawn at full colour, other unlocked planes dimmed, and locked
		// planes as black silhouettes on a grey sky with the fail bar.
		if(_isSelected) {
			plane = Color.white;
			sky = Color.white;
			NameBar.spriteName = "popup_message_bg_win";
		} else if(_isUnlocked) {
			plane = Color.grey;
			sky = disabled;
			NameBar.spriteName = "popup_message_bg_win";
		} else {
			plane = Color.black;
			sky = Color.grey;
			NameBar.spriteName = "popup_message_bg_fail";
		}
		
		SpriteRenderer[] renderers = _plane.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer renderer in renderers) {
			// The plane's sprites are moved onto the NGUI layer so they render with the UI.
			renderer.gameObject.layer = LayerMask.NameToLayer("NGUI");
			renderer.color = plane;
		}
		
		Sky.color = sky;
		
		Locked.gameObject.SetActive(!_isUnlocked);
		
		// The selected plane shows a fixed label, a locked plane shows its price button, and any
		// other plane shows a plain select button.
		if(_isSelected) {
			Select.ShowStaticLabel();
		} else {
			if(!_isUnlocked) {
				Select.ShowCurrencyButton();
			} else {
				Select.ShowButton();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_info != null) {
			// The selection is polled because another medal can change the bomber type; Refresh
			// runs only on a change.
			bool selected = GameLogic.GetInstance().IsBomberType(_info.Key);
			if(_isSelected != selected) {
				_isSelected = selected;
				Refresh();
			}
			
			if(Time.time > _startTime) {
				// The medal only moves up while below targetY.
				if(transform.localPosition.y < _targetY) {
	
					float range = Screen.height * 3.0f;
					
					Vector3 temp = transform.localPosition;
					temp.y = Utils.MoveTowardsTarget(temp.y, _targetY, range);
					transform.localPosition = temp;
				}
			}
		}
	}
	
	public void ActionSelect() {
		// Pressing an unlocked plane that is already selected does nothing.
		if(_isUnlocked && !_isSelected) {
			GameLogic.GetInstance().SetBomberType(_info.Key);
		} else if(!_isUnlocked) {
			int stash = ProgressManager.GetCurrency();
			int needed = _info.Price;
			
			Debug.Log("Stash is " + stash + " for a price of " + needed);
			
			_parent.HideAllPlanes();
			if(stash < needed) {
				// Ye poor scum.  Come back after y'get some more cash.
				UIController.GetInstance().LoadPopup(
					"STR_NOT_ENOUGH_CURRENCY_TITLE",
					"STR_NOT_ENOUGH_CURRENCY_PLANE",
					"STR_OK",
					null,
					GenPop.Type.RED,
					PopupCallback
				);
			} else {
				// So very rich.  Would you like to pay the pretty numbers!
				UIController.GetInstance().LoadPopup(
					"STR_ARE_YOU_SURE",
					"STR_ARE_YOU_SURE_TO_UNLOCK_PLANE",
					"STR_YES",
					"STR_NO",
					GenPop.Type.GREEN,
					UnlockPlane
				);
			}
		}
	}
	
	public void PopupCallback(bool value) {
		_parent.ShowAllPlanes();
		InputManager.SetDefaultControllerOject(Select.gameObject);
	}
	
	public void UnlockPlane(bool value) {
		// Runs on either answer so previews and focus come back even when the player declines;
		// only a true value spends the price and unlocks.
		PopupCallback(value);
		if(value) {
			int stash = ProgressManager.GetCurrency();
			ProgressManager.SetCurrency(stash - _info.Price);
			ProgressManager.UnlockPlane(_info);
			Refresh();
		}
	}
	
	public void HidePreview() {
		Preview.gameObject.SetActive(false);
	}
	
	public void ShowPreview() {
		Preview.gameObject.SetActive(true);
		Refresh();
	}
	
	public void FinishAnimation() {
		
	}
	
	public UIKeyNavigation GetButtonNav() {
		// The navigation component sits on the Select button's object; the Set methods below point
		// its neighbours for controller movement.
		ButtonBase button = Select.GetComponent<ButtonBase>();
		return button.GetComponent<UIKeyNavigation>();
	}
	
	public void SetUp(GameObject target) {
		GetButtonNav().onUp = target;
	}
	
	public void SetDown(GameObject target) {
		GetButtonNav().onDown = target;
	}
	
	public void SetLeft(GameObject target) {
		GetButtonNav().onLeft = target;
	}
	
	public void SetRight(GameObject target) {
		GetButtonNav().onRight = target;
	}
}
