/*
 * A shop medal for the sausage item, sharing the plane medals' staggered slide-up and popup flow,
 * but the item can be bought any number of times. Each confirmed purchase spends the price and
 * adds one to the stored count, shown as "xN". No preview object is created here; Preview is only
 * toggled on and off.
 */
using UnityEngine;

public class SausageContainer : MonoBehaviour {
	public UIWidget Preview;
	public UILabel Name;
	public UISprite NameBar;
	public UIWidget Sky;
	public UIWidget Locked;
	public UILabel UnlockAt;
	public ButtonCollection Buy;
	public UILabel Quantity;
	
	private Sausages.SausageInfo _info;
	
	private ScreenCollection _parent;
	
	private float _targetY;
	private float _startTime;
	
	private bool _isUnlocked = true;
	
	private float _startDelay = 0.2f;
	
	// Use this for initialization
	void Awake () {
		_info = null;
		_parent = null;
	}
	
	public void SetInfo(Sausages.SausageInfo info, ScreenCollection parent, int index, float targetY, int totalIndex) {
		_info = info;
		_parent = parent;
		_targetY = targetY;
		// For example, totalIndex 2 starts the rise 0.4 s after SetInfo.
		_startTime = Time.time + (_startDelay * totalIndex);
		
		UITweener tw = GetComponent<UITweener>();
		
		tw.delay = index * 0.1f;
		
		GetComponent<UISprite>().alpha = 0.0f;
		
		Refresh();
	}
	
	void Refresh() {
	
		Color disabled = new Color(0.75f,0.75f,0.75f,1.0f);
		Color sky = Color.white;
	
		// The item is always treated as available, so Refresh shows the localized name, the win
		// bar, the dimmed sky and the price button, with the lock icon hidden.
		_isUnlocked = true;
		UnlockAt.text = Utils.FormatLargeInteger(_info.Price);
		
		if(_isUnlocked) {
			Name.text = Localization.Get(_info.Name);
		} else {
			Name.text = Localization.Get("STR_LOCKED");
			UnlockAt.text = Utils.FormatLargeInteger(_info.Price);
		}
		
		if(_isUnlocked) {
			sky = disabled;
			NameBar.spriteName = "popup_message_bg_win";
		} else {
			sky = Color.grey;
			NameBar.spriteName = "popup_message_bg_fail";
		}
		
		Locked.gameObject.SetActive(false);
		
		Sky.color = sky;
		
		// With a stored count of 3 the label reads "x3".
		Quantity.text = "x" + ProgressManager.GetAtomic();
		
		Buy.ShowCurrencyButton();
	}
	
	// Update is called once per frame
	void Update () {
		if(_info != null) {
			if(Time.time > _startTime) {
				if(transform.localPosition.y < _targetY) {
	
					float range = Screen.height * 3.0f;
					
					Vector3 temp = transform.localPosition;
					temp.y = Utils.MoveTowardsTarget(temp.y, _targetY, range);
					transform.localPosition = temp;
				}
			}
		}
	}
	
	/// <summary>
	/// There is no owned or selected state; each press opens either the not-enough or the confirm
	/// popup, comparing current currency against the price.
	/// </summary>
	public void ActionSelect() {
		int stash = ProgressManager.GetCurrency();
		int needed = _info.Price;
		
		// HideAllPlanes only hides PlaneContainer previews, so this medal's own Preview stays
		// visible.
		_parent.HideAllPlanes();
		if(stash < needed) {
			// Ye poor scum.  Come back after y'get some more cash.
			UIController.GetInstance().LoadPopup(
				"STR_NOT_ENOUGH_CURRENCY_TITLE",
				"STR_NOT_ENOUGH_CURRENCY_ATOMIC",
				"STR_OK",
				null,
				GenPop.Type.RED,
				PopupCallback
			);
		} else {
			// So very rich.  Would you like to pay the pretty numbers!
			UIController.GetInstance().LoadPopup(
				"STR_ARE_YOU_SURE",
				"STR_ARE_YOU_SURE_TO_UNLOCK_ATOMIC",
				"STR_YES",
				"STR_NO",
				GenPop.Type.GREEN,
				BuySausage
			);
		}
	}
	
	public void PopupCallback(bool value) {
		_parent.ShowAllPlanes();
		InputManager.SetDefaultControllerOject(Buy.gameObject);
	}
	
	public void BuySausage(bool value) {
		// Previews and focus are restored on either answer; only yes spends the price and
		// increments the count.
		PopupCallback(value);
		if(value) {
			int stash = ProgressManager.GetCurrency();
			ProgressManager.SetCurrency(stash - _info.Price);
			
			int number = ProgressManager.GetAtomic() + 1;
			ProgressManager.SetAtomic(number);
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
		ButtonBase button = Buy.GetComponent<ButtonBase>();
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
