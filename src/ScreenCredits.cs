/*
 * StartCredits builds the credits text from a resource, localizing lines that begin with STR_.
 * Update then scrolls the text up on its own until it passes a finish height, and the screen goes
 * back. Stick input and touch drags scroll by hand and hold off auto-scrolling for one second.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ScreenCredits : ScreenBase {
	
	private const float _scrolldelay = 1.0f;
	private const float _scrollspeed = 40.0f;
	
	private TextAsset file;
	
	public UILabel oText;
	
	public UIWidget oFAQ;
	
	private bool _isPressed;
	
	private float _startY;
	private float _finishY;

	private float _autoScrollStart;
	
	// Use this for initialization	
	protected override void Start () {
		_isPressed = false;
		
		StartCredits();
		
		AchievementsAndLeaderboards.RefreshAchievement("credits", 100);
		
		base.Start();
	}
	
	void Update() {
		bool userscroll = false;
		float speed = 400.0f;
		float deadzone = 0.2f;
		
		float dy = InputManager.GetAxis("Vertical");
		// Input within ±0.2 is ignored; beyond that, full deflection scrolls 400 units per second.
		if(dy > deadzone || dy < -deadzone) {
			userscroll = true;
			_autoScrollStart = Time.time + _scrolldelay;
			AdjustY(dy * speed * Time.deltaTime);
		}
		
		// Auto-scroll moves 40 units per second and pauses while pressed.
		if(!userscroll && !_isPressed && Time.time >= _autoScrollStart){
			AdjustY(_scrollspeed * Time.deltaTime);
			if(oText.transform.localPosition.y >= _finishY) {
				FinishedCredits();
			}
		}
	}
	
	public void StartCredits() {
		file = (TextAsset)Resources.Load("Credits/Credits", typeof(TextAsset));
		
		string contents = file.ToString();
		
		string[] lines = contents.Split(new char[]{'\n'});
		
		string combined = string.Empty;
		
		for(int i = 0; i < lines.Length; ++i) {
			
			if(lines[i].StartsWith("STR_")) {
				// Splitting on '\n' leaves '\r' and tabs on a line; they are stripped before the
				// line is used as a localization key.
				lines[i] = Regex.Replace(lines[i], "\\t|\\n|\\r", string.Empty);
				string s = Localization.Get(lines[i]);
				combined += s;
			} else {
				combined += lines[i];
			}
			combined += "\n";
		}
		
		oText.text = combined;
		
		_startY = oText.transform.localPosition.y;
		// The finish height adds the text height, one screen height and four font sizes to the
		// start, so the last line has left the screen.
		_finishY = _startY + oText.height;
		
		_finishY += Screen.height;
		_finishY += oText.fontSize * 4;
		
		_autoScrollStart = Time.time;
		
		AdjustY(_startY);
	}
	
	public override void ActionBack() {
		FinishedCredits();
	}
	
	private void ActionPrivacy() {
		Application.OpenURL("http://studio.example/sausage-bomber-faq/");
	}
	
	private void ActionEULA() {
		Application.OpenURL("http://studio.example/sausage-bomber-faq/");
	}
	
	private void ActionSupport() {
		Application.OpenURL("http://studio.example/sausage-bomber-faq/");
	}
	
	public void FinishedCredits() {
		oText.text = string.Empty;
		file = null;
		
		// Clearing the label and the asset reference first means the text asset is no longer
		// referenced when unused assets are unloaded.
		Resources.UnloadUnusedAssets();
		
		MoveBackward();
	}
	
	void OnPress (bool isPressed)
	{
		
		if (isPressed) {
			_isPressed = true;
		} else {
			_isPressed = false;
		}
	}

	void OnDrag (Vector2 delta)
	{
		if (_isPressed) {
			AdjustY(delta.y);
			_autoScrollStart = Time.time + _scrolldelay;
		}
	}
	
	void AdjustY(float delta) {
		Vector3 temp = oText.transform.localPosition;
		temp.y += delta;
		// The text never moves below its start position; there is no upper clamp.
		if(temp.y < _startY) {
			temp.y = _startY;
		}
		oText.transform.localPosition = temp;
	}
}
