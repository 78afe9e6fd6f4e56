/*
 * Handles every 2D collision for this sausage. It plays the impact effect, takes a shockwave
 * effect from the object pool and sizes its particles from the impact speed, then pushes nearby
 * rigidbodies that carry a DestructibleBase. The push is biased upward. Only the first impact,
 * while _impact is false, calls OnImpact on itself and on a hit DestructibleEnemy. Each pushed
 * object receives chainIndex + 1 as its chain count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Andouille : SausageBase
{
    public GameObject ShockwaveVFX;

    // animCurve for particle size
    private AnimationCurve _animCurve;
    // factor between impact speed and shockwave radius
    public float ShockwaveFactor = 2f;
    // maximum radius considered for the explosion
    public float ExplosionRadius = 2.0f;
    // increase the upward blast
    public float UpwardBlast = 2.0f;
    // force applied to objects caught in the blast
    public float ExplosionForce = 500f;

    void Awake()
    {
        // The linear 0-to-1 curve scales the size set in OnCollisionEnter2D, so shockwave
        // particles grow from nothing to full diameter over their lifetime.
        _animCurve = new AnimationCurve();
        _animCurve.AddKey(0f, 0f);
        _animCurve.AddKey(1f, 1f);
    }

    public override void Reset() {
        CollisionDamage = 0;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        ImpactFX(collision);
        DestructibleEnemy enemy = collision.gameObject.GetComponent<DestructibleEnemy>();
        if (!_impact) {
            OnImpact();
            if (enemy != null) {
                enemy.OnImpact();
            }
        }

        // Radius grows with impact speed and is capped. For example, a relative speed of 0.5 with
        // factor 2 gives radius 1, and any speed of 1 or more hits the cap of 2.
        float shockwaveRadius = Mathf.Clamp(collision.relativeVelocity.magnitude * ShockwaveFactor, 0f, ExplosionRadius);

        // Runs on every collision, including those after the first impact, so each bounce spawns
        // its own shockwave.
        GameObject newEffect = ObjectPool.GetInstance().GetObjectForType(ShockwaveVFX.name, false);
        ParticleSystem particuleSystem = newEffect.GetComponent<ParticleSystem>();

        newEffect.transform.position = this.transform.position;

        // refresh particles size
        ParticleSystem.MinMaxCurve mmc = new ParticleSystem.MinMaxCurve(shockwaveRadius * 2.0f, _animCurve);
        // Assigning through the module changes the pooled particle system itself; size is a
        // diameter, hence twice the radius.
        ParticleSystem.SizeOverLifetimeModule som = particuleSystem.sizeOverLifetime;
        som.size = mmc;

        Vector3 explosionPos = transform.position;

        // search of close objects
        Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, shockwaveRadius);
        foreach (Collider2D collider in colliders)
        {
            // Colliders without a rigidbody cannot take force and are skipped; the sausage's own
            // collider also falls inside the circle.
            if (collider.attachedRigidbody == null) {
                continue;
            }

            if (collider.attachedRigidbody.gameObject == this.gameObject) {
                continue;
            }

            Vector3 upToStick = (collider.attachedRigidbody.transform.position - this.transform.position);
            // Targets below the blast lose their downward component before UpwardBlast is added.
            // For example, offset (1,-3) becomes (1,2), which normalizes to about (0.45,0.89), or
            // (224,447) at force 500.
            if (upToStick.y < 0.0) {
                upToStick.y = 0.0f;
            }
            upToStick.y += UpwardBlast;

            // Normalizing makes the force magnitude ExplosionForce at every distance inside the
            // radius.
            Vector2 forceVec = (Vector2)upToStick.normalized * ExplosionForce;
            DestructibleBase destructibleBase = collider.attachedRigidbody.gameObject.GetComponent<DestructibleBase>();
            if (destructibleBase != null) {
                destructibleBase.ExplosionEffect(forceVec, collider.attachedRigidbody, chainIndex + 1);
            }
        }
    }
}
