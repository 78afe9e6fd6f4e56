/*
 * Base for objects the bomb knocks around and destroys. It holds hit points, a chain index that
 * lapses, and a moved-recently time that the camera uses to decide what to frame. ExplosionEffect
 * launches the body and may raise the chain index. OnUpdate, when called, clears the chain after 3
 * s and refreshes the interesting time while the body moves. Kill scores the object once, shows a
 * points bubble, runs the OnKilled hook and destroys it.
 */
using UnityEngine;

// Stuff that gets destroyed by the bomb
[RequireComponent(typeof(Rigidbody2D))]
public class DestructibleBase : MonoBehaviour
{
    public float MaxHP;
    public float CollisionDamage;
    public int Score;
    public bool FixedPosition;
    public float Inertia;
    public bool Indestructible;
    public bool OverrideForTutorial;
    public Vector2 OverrideVelocity = Vector2.zero;
    public float OverrideTorque;

    // Local offset of the point the camera focuses on
    public Vector3 CameraFocusPoint = Vector3.zero;

    public float _hp;

    /// <summary>
    /// Setting chainIndex stamps the time that OnUpdate uses to reset it after chainExpireTime;
    /// resetting it to 0 stamps the time again.
    /// </summary>
    int _chainIndex;
    protected float _lastChainTime;

    protected const float chainExpireTime = 3.0f;
    protected const float interestingExpireTime = 1.0f;

    /// <summary>
    /// sqrMagnitude is compared with 0.1, so a body counts as moving above about 0.32 units/s, or
    /// when spinning faster than 20 degrees per second.
    /// </summary>
    protected const float _interestingVelocity = 0.1f;
    protected const float _interestingAngular = 20.0f;

    protected float _interestingTime = 0.0f;

    public int chainIndex
    {
        get
        {
            return _chainIndex;
        }
        set
        {
            _chainIndex = value;
            _lastChainTime = Time.time;
        }
    }

    // Which kind of effect would we like by default?
    protected string _pointsBubbleType = "PointsBubbleSmall";

    public enum State
    {
        UNDAMAGED = 0,
        LIGHTDAMAGE,
        HEAVYDAMAGE,
        DEAD
    };
    protected State _state;

    void Start()
    {
        _state = State.UNDAMAGED;
        _hp = MaxHP;
        _chainIndex = 0;
        // Zero keeps the inertia the physics engine computed.
        if (Inertia != 0)
        {
            GetComponent<Rigidbody2D>().inertia = Inertia;
        }

        _interestingTime = 0.0f;
    }
    public void Kill()
    {
        // DEAD is set first, so any later Kill, including one reached from OnKilled, adds no
        // score.
        if (_state != State.DEAD)
        {
            _state = State.DEAD;
            GameLogic.GetInstance().IncrementScore(Score);

            GameObject bubble = ObjectPool.GetInstance().GetObjectForType(_pointsBubbleType, false);
            bubble.GetComponent<PointsBubble>().SetScore(null, Score, transform.position, false);

            OnKilled();

            Destroy(gameObject);
        }
    }
    protected virtual void OnKilled()
    {

    }
    public virtual void ExplosionEffect(Vector2 forceVec, Rigidbody2D attachedRigidBody, int chainIdx)
    {
        // Fixed-position objects ignore explosions entirely, chain index included.
        if (FixedPosition)
        {
            return;
        }

        // Making the body non-kinematic lets the force act on it.
        attachedRigidBody.isKinematic = false;

        if (OverrideForTutorial)
        {
            // The tutorial override replaces the force and random torque with set values.
            attachedRigidBody.velocity = OverrideVelocity;
            attachedRigidBody.angularVelocity = OverrideTorque;
        }
        else
        {
            // Existing motion is cleared so the result depends only on this explosion's force.
            attachedRigidBody.velocity = Vector2.zero;
            attachedRigidBody.angularVelocity = 0.0f;
            attachedRigidBody.AddForce(forceVec);
            // Torque is opposite the sign of the force's x, between 30 and 300 in magnitude; when
            // x is zero Sign returns 1 and the torque is negative.
            float torqAmount = Random.Range(-Mathf.Sign(forceVec.x) * 30.0f, -Mathf.Sign(forceVec.x) * 300.0f);
            attachedRigidBody.AddTorque(torqAmount);
        }

        // The chain index only rises; a lower index from a later explosion leaves it unchanged.
        if (chainIdx > chainIndex)
        {
            chainIndex = chainIdx;
        }
    }

    public virtual void OnUpdate()
    {
        if (chainIndex > 0 && Time.time > _lastChainTime + chainExpireTime)
        {
            chainIndex = 0;
        }

        Rigidbody2D rigid = GetComponent<Rigidbody2D>();
        if (rigid.velocity.sqrMagnitude > _interestingVelocity || Mathf.Abs(rigid.angularVelocity) > _interestingAngular)
        {
            _interestingTime = Time.time;
        }
    }

    public virtual void OnImpact()
    {
    }

    public virtual bool IsInteresting()
    {
        // True for 1 s after the last moving frame. With _interestingTime at 0 from Start, it is
        // also true during the first second of play time.
        return Time.time < (_interestingTime + interestingExpireTime);
    }

    public virtual Vector3 PointOfInterest()
    {
        // The offset is rotated with the object, so the focus point turns with it.
        Vector3 wDelta = (transform.rotation * CameraFocusPoint);

        Vector3 wPoint = transform.position + wDelta;

        return wPoint;
    }
}
