/*
 * A turret that, when killed, launches three pooled missiles in a fan and plays one random launch
 * sound.
 */
using UnityEngine;

public class Turret : DestructibleEnemy
{
    public AudioClip[] LaunchSounds;

    protected override void OnKilled()
    {
        float offsetAngle = 15;
        float offsetX = -0.5f;

        // Missile i sits at x offset -0.5 + 0.5i and angle 15 - 15i, giving (-0.5, 15°), (0, 0°)
        // and (0.5, -15°); a missile is skipped when the pool returns none.
        for (int i = 0; i < 3; ++i)
        {
            GameObject missileObject = ObjectPool.GetInstance().GetObjectForType("Missile", false);
            if (missileObject != null)
            {
                Vector3 position = transform.position;
                position.x += offsetX + .5f * i;
                missileObject.transform.position = position;
                missileObject.transform.rotation = Quaternion.AngleAxis(offsetAngle + (-15f * i), Vector3.forward);

                Missile script = missileObject.GetComponent<Missile>();
                script.LaunchMissile();
            }
        }

        // With no clips assigned, no sound plays.
        if (LaunchSounds.Length > 0)
        {
            SoundManager.PlaySfx(LaunchSounds[Random.Range(0, LaunchSounds.Length)], .5f);
        }
    }
}
