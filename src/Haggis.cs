/*
 * On explosion, Haggis runs its impact handling, then pushes and spins any attached rigidbody.
 */
using UnityEngine;

public class Haggis : SausageBase {
	public override void ExplosionEffect(Vector2 forceVec, Rigidbody2D attachedRigidBody, int chainIdx) {
		OnImpact();

		if (attachedRigidBody != null) {
			attachedRigidBody.AddForce(forceVec);
			// Torque opposes the push's x sign; a zero x counts as positive.
			attachedRigidBody.AddTorque(UnityEngine.Random.Range(-Mathf.Sign(forceVec.x) * 30.0f, -Mathf.Sign(forceVec.x) * 250.0f));
		}
	}
}
