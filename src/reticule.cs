using UnityEngine;

/// <summary>
/// Aiming marker that stays invisible until its animator fades it in, optionally after a delay.
/// </summary>
public class Reticule : MonoBehaviour {
	
	// store our animator
	private Animator _animator;
	
	// timer on wait for transition in
	private float _transitionInTime;
	
	// flag to reset the wait
	private bool _transitionInTrigger;
	
	void Awake () {
		_animator = GetComponent<Animator>();	
	
		ZeroAlpha();
	
		_transitionInTrigger = false;
	}
	
	public void SetTransitionInTime( float t) {
		// The delay is relative to now; the next Update after it passes fires the intro once.
		_transitionInTime = t + Time.time;
		_transitionInTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(_transitionInTrigger && Time.time >= _transitionInTime) {
			_transitionInTrigger = false;
			TransitionIn();	
		}
	}

	public void TransitionIn() {
		_animator.SetTrigger("transitionIn");
	}
	
	public void TransitionOut() {
		_animator.SetTrigger("transitionOut");
	}
	
	/// <summary>
	/// Alpha is zeroed on enable and on disable, so a pooled marker never shows up early when
	/// reused.
	/// </summary>
	void OnEnable() {
		ZeroAlpha();
	}
	
	void OnDisable() {
		ZeroAlpha();
	}
	
	void ZeroAlpha() {
		Color newCol = GetComponent<SpriteRenderer>().color;
		newCol.a = 0.0f;
		GetComponent<SpriteRenderer>().color = newCol;
	}
}
