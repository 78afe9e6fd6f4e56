/*
 * Responds to an incoming explosion by calling OnImpact, pushing and spinning the body, and
 * raising chainIndex to the incoming chain count when that count is larger.
 */
using System;
using UnityEngine;

public class BigSausage : SausageBase
{
    public override void ExplosionEffect(Vector2 forceVec, Rigidbody2D attachedRigidBody, int chainIdx)
    {
        OnImpact();
        

        if (attachedRigidBody != null) {
            attachedRigidBody.AddForce(forceVec);
            // Spin opposes the push direction: a rightward force (sign 1) gives torque between -30
            // and -300.
            float torque = UnityEngine.Random.Range(-Mathf.Sign(forceVec.x)*30, -Mathf.Sign(forceVec.x) * 300);
            attachedRigidBody.AddTorque(torque);

            // chain reaction
            if (chainIdx > chainIndex) {
                chainIndex = chainIdx;
            }
        }
    }
}
