using UnityEngine;

/// <summary>
/// A soldier that an exploding enemy drops off. It comes from the pool, so it is put back to its
/// prefab state before each use.
/// </summary>
public class Soldier : DestructibleBase
{
    public void Reset()
    {
        _hp = MaxHP;
        _state = State.UNDAMAGED;
        chainIndex = 0;

        // A reused soldier must not keep the motion it had when it was pooled.
        Rigidbody2D rigid = GetComponent<Rigidbody2D>();
        rigid.velocity = Vector2.zero;
        rigid.angularVelocity = 0.0f;
        transform.rotation = Quaternion.identity;
    }
}
