using UnityEngine;

/// <summary>
/// A pooled missile fired by a dying enemy. It flies until it hits anything, then explodes and
/// goes back to the pool; the damage to what it hits comes from its CollisionDamage.
/// </summary>
public class Missile : DestructibleBase
{
    public float Speed = 10.0f;

    bool _exploded;

    /// <summary>
    /// Sends the missile along its up direction at its speed.
    /// </summary>
    public void LaunchMissile()
    {
        Rigidbody2D rigid = PrepareLaunch();
        rigid.velocity = transform.up * Speed;
    }

    /// <summary>
    /// Puts a pooled missile back to a fresh, still, physical state before it is launched.
    /// </summary>
    protected Rigidbody2D PrepareLaunch()
    {
        _exploded = false;
        chainIndex = 0;

        Rigidbody2D rigid = GetComponent<Rigidbody2D>();
        rigid.isKinematic = false;
        rigid.velocity = Vector2.zero;
        rigid.angularVelocity = 0.0f;
        return rigid;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Two contacts in one step must not pool the missile twice.
        if (_exploded)
        {
            return;
        }
        _exploded = true;

        GameObject explosion = ObjectPool.GetInstance().GetObjectForType("EnemyExplosion", false);
        explosion.transform.position = transform.position;
        VFXUtils.PlayFVX(explosion);

        ObjectPool.GetInstance().PoolObject(gameObject);
    }
}
