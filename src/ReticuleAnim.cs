using UnityEngine;

/// <summary>
/// Returns the marker to the pool whenever the state this is attached to is left.
/// </summary>
public class ReticuleAnim : StateMachineBehaviour {
	
	// when an entire state transition is finished, terminate the object
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		ObjectPool.GetInstance().PoolObject(animator.gameObject);
	}
	
}
