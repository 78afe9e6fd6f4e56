/*
 * Base class for menu screens. Start subscribes ActionBack to the InputManager back event and
 * OnDestroy removes it, so overrides of Start must call base.Start. By default, back moves one
 * screen backward through UIController.
 */
using UnityEngine;

public class ScreenBase : MonoBehaviour {
	
	// Use this for initialization
	protected virtual void Awake () {
	
	}
	
	// Use this for initialization
	protected virtual void Start () {
		InputManager.backPressedEvent += new InputManager.BackPressedDelegate(ActionBack);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public virtual void StartAnimatingIn() {
		
	}
	
	public virtual void FinishAnimatingIn() {
	
	}
	
	public virtual void StartAnimatingOut() {
	
	}
	
	public virtual void FinishAnimatingOut() {
	
	}
	
	public void TransitionIn() {
		StartAnimatingIn();
	}
	
	public void TransitionOut() {
		StartAnimatingOut();
	}
	
	public void MoveForward(string whereTo) {
		UIController.GetInstance().MoveForward(whereTo);
	}
	
	public void MoveBackward() {
		UIController.GetInstance().MoveBackward();
	}
	
	public virtual void ActionBack() {
		MoveBackward();
	}
	
	protected virtual void OnDestroy() {
		// A new delegate for the same instance and method compares equal, so this removes the
		// handler added in Start.
		InputManager.backPressedEvent -= new InputManager.BackPressedDelegate(ActionBack);
	}
}
