/*
 * Drives a full-screen sprite's opacity. SetToClear and SetToOpaque jump straight to alpha 0 or 1,
 * while FadeToBlack and FadeFromBlack start the TweenAlpha components tagged with the matching
 * group. _isFading stays true from the start of a fade until EndFade, which also notifies
 * UIController, or until one of the instant setters runs.
 */
using UnityEngine;

public class ScreenScrim : MonoBehaviour {
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private const int TweenGroupFadeToBlack = 0;
	private const int TweenGroupFadeFromBlack = 1;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UILabel oText;
	
	private bool _isFading;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////

	private void Start(){
		
	}
	
	private void Update () {
		
	}
	
	public void SetToClear(){
		UISprite sprite = GetComponent<UISprite>();
		sprite.alpha = 0.0f;
		
		_isFading = false;
	}
	
	public void SetToOpaque(bool showText){
		UISprite sprite = GetComponent<UISprite>();
		sprite.alpha = 1.0f;
		
		_isFading = false;
		
		oText.enabled = showText;
	}
	
	/// <summary>
	/// Only tweens in the requested group are enabled and restarted from their beginning. Every
	/// other TweenAlpha is disabled, so the opposite fade cannot keep driving alpha at the same
	/// time.
	/// </summary>
	private void InitializeFade(int group){
		TweenAlpha[] tweens = GetComponents<TweenAlpha>();
		
		foreach(TweenAlpha tween in tweens){
			if(tween.tweenGroup == group){
				tween.enabled = true;
				tween.ResetToBeginning();
				tween.PlayForward();
			}
			else{
				tween.enabled = false;
			}
		}
		
		_isFading = true;
	}
	
	public void FadeToBlack(bool showText){
		InitializeFade(TweenGroupFadeToBlack);
		oText.enabled = showText;
	}
	
	public void FadeFromBlack(){
		InitializeFade(TweenGroupFadeFromBlack);
	}
	
	public void EndFade(){
		UIController.GetInstance().EndFade();
		_isFading = false;
	}
	
	public bool IsFading(){
		return _isFading;
	}
	
	public float GetOpacity(){
		UISprite sprite = GetComponent<UISprite>();
		return sprite.alpha;
	}
				
}
