/*
 * Cannon that, when destroyed, launches one pooled "popper" missile from a muzzle point offset in
 * its own rotated and mirrored frame. OnKilled runs FireCannon before the base handling, and _shot
 * limits it to a single launch. OnDrawGizmos previews the arc from the same muzzle point and
 * angle.
 */
using UnityEngine;

public class Cannon : DestructibleEnemy
{
    public AudioClip LaunchSound;
    bool _shot;
    public float shotAngle = 45.0f;
    public float shotPower = 550.0f;
    // I had to add these shotOffsetX/Y values to add a 1.8 degree error 
    // which makes the trail parabola match where the missile actually lands
    public float shotOffsetX = -0.5f;
    public float shotOffsetY = 1.4f;

    protected override void OnKilled()
    {
        FireCannon();
        base.OnKilled();
    }

    void FireCannon()
    {
        if (!_shot)
        {
            GameObject missile = ObjectPool.GetInstance().GetObjectForType("popper", false);
            if (missile != null)
            {
                // A negative x scale mirrors the cannon, so its sign flips both the launch angle
                // and the muzzle's x offset; the offset is then rotated with the cannon.
                float flip = Mathf.Sign(transform.localScale.x);
                float dirAngle = shotAngle * flip;
                Vector3 offset = new Vector3(shotOffsetX * flip, shotOffsetY, 0.0f);
                Vector3 rotOffset = (transform.rotation * offset);
                Vector3 rotPos = transform.position + rotOffset;
                missile.transform.position = rotPos;
                // The missile takes the cannon's rotation, then turns by the launch angle about z
                // before LaunchMissile receives the power.
                missile.transform.rotation = transform.localRotation;
                missile.transform.Rotate(new Vector3(0, 0, dirAngle));
                Popper p = missile.GetComponent<Popper>();
                p.LaunchMissile(shotPower);
                SoundManager.PlaySfx(LaunchSound, 0.5f);

                // _shot is set only after a missile was obtained, so an empty pool leaves it
                // unset.
                _shot = true;
            }
        }
    }
    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        int trajectories = 20;
        float flip = Mathf.Sign(transform.localScale.x);
        float dirAngle = shotAngle * flip + transform.localEulerAngles.z;
        Vector3[] trajectoryPoints = new Vector3[trajectories];
        // Uses the project's 3D gravity setting scaled by this body's 2D gravityScale.
        float gravity = Physics.gravity.y * GetComponent<Rigidbody2D>().gravityScale;
        Vector3 offset = new Vector3(shotOffsetX * flip, shotOffsetY, 0.0f);
        Vector3 rotOffset = (transform.rotation * offset);
        Vector3 rotPos = transform.position + rotOffset;
        // Per-step displacement. Point i lies i steps along this vector and drops by half of
        // gravity times the fixed step times i squared, giving a 20-point parabola.
        Vector2 trajectory = Quaternion.AngleAxis(dirAngle, Vector3.forward) * Vector3.up * (shotPower * 0.00335f);
        
        for (int i = 0; i != trajectories; ++i)
        {
            trajectoryPoints[i].x = rotPos.x + trajectory.x * i;
            trajectoryPoints[i].y = rotPos.y + trajectory.y * i + 0.5f * (gravity * Time.fixedDeltaTime) * Mathf.Pow(i, 2);
        }
        for (int i = 0; i != trajectories - 1; ++i)
        {
            Gizmos.DrawLine(trajectoryPoints[i], trajectoryPoints[i + 1]);
        }
    }
}
