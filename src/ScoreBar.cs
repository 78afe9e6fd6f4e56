/*
 * A star progress bar. Reset places three stars along the widget by their thresholds relative to
 * the third one. SetScore sets a target bar width and lights each star whose threshold is met, and
 * Update grows the bar toward that width.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour {

	public UISprite bar;
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;
	
	private int _star1Threshold;
	private int _star2Threshold;
	private int _star3Threshold;
	
	private const int _growSpeed = 2;
	
	private int _targetBarWidth;
	
	// Use this for initialization
	void Awake () {
		_star1Threshold = 0;
		_star2Threshold = 0;
		_star3Threshold = 0;
		_targetBarWidth = 0;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public void Reset(int star1Threshold, int star2Threshold, int star3Threshold) {
		_star1Threshold = star1Threshold;
		_star2Threshold = star2Threshold;
		_star3Threshold = star3Threshold;
		
		star1.spriteName = "hud_icn_star_empty";
		star2.spriteName = "hud_icn_star_empty";
		star3.spriteName = "hud_icn_star_empty";
		
		float totalWidth = gameObject.GetComponent<UIWidget>().width;
		
		// Stars are placed as fractions of the top threshold: thresholds 100, 200 and 400 on a
		// 300-wide widget put them at 75, 150 and 300. A third threshold of zero leaves them where
		// they are.
		if(_star3Threshold > 0) {
		
			Vector3 position = star3.transform.position;
			position.x = totalWidth;
			star3.transform.localPosition = position;
		
			position.x = (float)star2Threshold / (float)star3Threshold * totalWidth;
			star2.transform.localPosition = position;
		
			position.x = (float)star1Threshold / (float)star3Threshold * totalWidth;
			star1.transform.localPosition = position;
		}
		
		bar.GetComponent<UIWidget>().width = 0;
		_targetBarWidth = 0;
	}
	
	void Update () {
		// The bar grows 2 per frame and snaps to the target once 2 or less remain; a smaller
		// target never shrinks it.
		if(bar.width < _targetBarWidth) {
			if(_targetBarWidth - bar.width <= _growSpeed) {
				bar.width = _targetBarWidth;
			} else {
				bar.width += _growSpeed;
			}
		}
	}
	
	public void SetScore(int score) {
		
		float totalWidth = gameObject.GetComponent<UIWidget>().width;
		
		if(_star3Threshold > 0) {
			// Clamped so scores above the top threshold fill the bar exactly: a score of 300
			// against 400 on width 300 targets 225.
			float length = (float)score / (float)_star3Threshold;
			length = Mathf.Clamp(length, 0.0f, 1.0f);
			
			float width = totalWidth * length;
			_targetBarWidth = (int)width;
		}
		
		// The sprite check lights each star and plays its scale tween only once until Reset.
		if(score >= _star1Threshold && star1.spriteName != "hud_icn_star") {
			star1.spriteName = "hud_icn_star";
			star1.GetComponent<TweenScale>().PlayForward();
		}
		
		if(score >= _star2Threshold && star2.spriteName != "hud_icn_star") {
			star2.spriteName = "hud_icn_star";
			star2.GetComponent<TweenScale>().PlayForward();
		}
		
		if(score >= _star3Threshold && star3.spriteName != "hud_icn_star") {
			star3.spriteName = "hud_icn_star";
			star3.GetComponent<TweenScale>().PlayForward();
		}
	}
}
