/*
 * Spinning projectile that, on impact, hides itself and splits into three pooled "Cocktail"
 * projectiles fanned out around its position. Update spins it until _impact is set, OnImpact
 * triggers the split through SetAmmunition(true), and Reset restores the whole, visible state.
 */
using UnityEngine;

public class CocktailTrio : SausageBase {
    float angle;
    /// <summary>
    /// Degrees per second. The value is negative, so the angle falls and is wrapped by adding 360
    /// whenever it drops below 0.
    /// </summary>
    float angularVelocity = -1200.0f;

    public override void Reset()
    {
        base.Reset();
        _autoRotate = false;
        SetAmmunition(false);
    }
	// Update is called once per frame
	protected override void Update()
    {
		base.Update();
        if (!_impact)
        {
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
            angle += angularVelocity * Time.deltaTime;
            if (angle < 0.0f)
            {
                angle += 360.0f;
            }
        }
    }

    public override void OnImpact()
    {
        base.OnImpact();
        SetAmmunition(true);
    }
    /// <summary>
    /// true makes the body kinematic, hides the sprite, disables the collider and spawns the three
    /// children; false only restores the body, sprite and collider.
    /// </summary>
    void SetAmmunition(bool sub)
    {
        GetComponent<Rigidbody2D>().isKinematic = sub;
        GetComponent<SpriteRenderer>().enabled = !sub;
        GetComponent<PolygonCollider2D>().enabled = !sub;

        if (sub)
        {
            float offsetAngle = 60.0f;
            float offsetDistance = 0.2f;

            for (int i = 0; i < 3; ++i)
            {
                GameObject projectile = ObjectPool.GetInstance().GetObjectForType("Cocktail", false);
                if (projectile != null)
                {
                    // Fan for i = 0, 1, 2: angles -55, 5 and 65 with x offsets -0.2, 0 and +0.2;
                    // the rotation negates the angle.
                    float angle = -offsetAngle + offsetAngle * i + 5.0f;
                    Vector3 pos = transform.position;
                    pos.x += -offsetDistance + offsetDistance * i;
                    projectile.transform.position = pos;
                    projectile.transform.rotation = Quaternion.AngleAxis(-angle, Vector3.forward);
                    SausageBase sb = projectile.GetComponent<SausageBase>();
                    sb.ForceScale(1.0f);
                    // Each child goes through OnRelease and then OnImpact before it is pushed.
                    sb.OnRelease();
                    sb.OnImpact();
                    Rigidbody2D rb = projectile.GetComponent<Rigidbody2D>();
                    rb.isKinematic = false;
                    // Scaling by mass gives every child the same acceleration along its own up
                    // direction, whatever its mass.
                    rb.AddRelativeForce(Vector3.up * 400.0f * rb.mass);
                }
                else
                {
                    Debug.LogError("Cocktail prefab not found in object pool");
                }
            }
        }
    }
}
