using UnityEngine;

/// <summary>
/// Enemy that takes collision and blast damage, smokes as it weakens, explodes into nearby bodies
/// and awards flip, hang-time, juggle and combo style points.
/// </summary>
public class DestructibleEnemy : DestructibleBase
{
    public bool UseFaction = true;
    public bool InstantSausageDeath = true;
    public AudioPool ExplosionSound;
    public AudioPool ExplosionSweet;
    public GameObject Soldier;

    // AOE explosion. Our damage doesn't scale based on magnitude of velocity like the damage from collisions does.
    public Vector3 ExplosionOrigin = Vector3.zero;
    public float	ExplosionRadius	= 2f;
    public float	UpwardBlast		= 2.0f;
    public float	ExplosionForce	= 500;
    
    
    
    static float	_groundDamage			= 5f;

    public bool		StylePoints				= true;
    protected const float	_rotationsForStyle = 3.0f;

    protected	float	_boundaryTolerance;
    	GameObject	Prefab;				// The real object in Resources that we cloned for Visuals
    	GameObject	Visuals;			// Our child copy of the prefab
    protected float			_rotation;
    protected bool			_trackRotation;
    public int				_numContacts;			// Debug
    protected float			_hangTime;				// Length of time spent off the ground
    const float		_hangTimeForStyle = 2f;

    GameObject		_lightSmoke;					// Smoke with fire opacity (not dim)
    GameObject		_heavySmoke;					// Different prefab with dim cloudy smoke
    static int maxCollisions = 5;
    Collider2D[] _collisions;

    bool			_hangTimeAwarded;
    int				_missileStrikes;

    void Awake()
    {
        _pointsBubbleType = "PointsBubble";

        // Reused buffer for the per-frame overlap query so hang-time tracking allocates nothing;
        // only the first maxCollisions hits are counted.
        _collisions = new Collider2D[maxCollisions];

        if(UseFaction)
        {
            SpriteRenderer	spriteRend;

            spriteRend = GetComponent<SpriteRenderer>();
            spriteRend.enabled = false;

            // Fallback area when no UIController exists; Faction maps "1" to the first faction.
            string	areaId = "1";
            if(UIController.GetInstance() != null)
            {
                areaId = UIController.GetInstance().GetAreaId();
            }

            // Strip the old name back and replace it with the new name
            string		oldName = name;
            // Strips a " (N)" suffix from the name, so "Tank (2)" loads the same visuals as
            // "Tank". An index of 0 is not stripped.
            if(oldName.IndexOf(" (") > 0)
            {
                oldName = oldName.Substring(0, oldName.IndexOf(" ("));
            }

            Faction.Type faction = Faction.GetFactionFromId(areaId);
            // Visual prefab path is the stripped name plus the faction suffix under Enemies in
            // Resources.
            Prefab = (GameObject)Resources.Load("Enemies/" + oldName + Faction.GetStringIdentifier(faction));			
            if(Prefab == null)
            {
                Debug.LogError("Unable to find prefab "+oldName + Faction.GetStringIdentifier(faction));
            }
            else
            {
                // if we don't use faction, there's no copy, we just use the default behaviors of the gameobject
                Visuals = Instantiate(Prefab, transform.position, transform.rotation);

                // Visual is a child so we can do things like spin it, and not affect the critical collisions.
                Visuals.transform.parent = transform;

                // make sure our transform is 1:1 in scale
                Visuals.transform.localScale = Vector3.one;

            }
        }

        // Rotation and hang time start fresh; an enemy that is reset and reused needs these
        // cleared again.
        _trackRotation = true;
        _rotation = 0;
        _numContacts = 0;
        _hangTime = 0;

        _lightSmoke = null;
        _heavySmoke = null;

        _hangTimeAwarded = false;

        OnAwake();
    }

    virtual protected void OnAwake()
    {
    }

    /// <summary>
    /// Editor view: magenta is the blast radius around the rotated origin; the second sphere below
    /// it uses _interestingVelocity as a radius.
    /// </summary>
    virtual protected void OnDrawGizmos()
    {
        Vector3 rotOrigin = transform.rotation * ExplosionOrigin;
        Vector3 pos = transform.position + rotOrigin;

        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(pos, ExplosionRadius);

        pos.y = pos.y - UpwardBlast;
        Gizmos.DrawWireSphere(pos, _interestingVelocity);

    }

    void Update()
    {
        if(GameLogic.GetInstance() != null)
        {
            // Leaving the playfield past either boundary plus tolerance destroys the enemy, but
            // kinematic bodies are exempt so they can fly in from off-screen.
            if(transform.position.x > GameLogic.GetInstance().RightBoundary.x + _boundaryTolerance || transform.position.x < GameLogic.GetInstance().LeftBoundary.x - _boundaryTolerance)
            {
                if(!GetComponent<Rigidbody2D>().isKinematic)
                {
                    Explode();
                }
            }

            // track rotation
            Rigidbody2D physicD = GetComponent<Rigidbody2D>();
            if(_trackRotation)
            {
                // Accumulates degrees from angular velocity; either spin direction counts because
                // the absolute value is tested.
                _rotation += physicD.angularVelocity * Time.deltaTime;

                // Three full turns (1080 degrees) award one flip, after which tracking stops until
                // an explosion turns it back on.
                if(StylePoints && Mathf.Abs(_rotation) >= 360 * _rotationsForStyle)
                {
                    StylePointsManager.GetInstance().TriggerStyle(StylePointsManager.StyleType.FLIP, 3, transform.position);
                    _trackRotation = false;
                    _rotation = 0;
                }
            }

            // track hang time
            Collider2D		myCollider = GetComponentInChildren<Collider2D>();
            if(myCollider != null)
            {
                // The enemy's own collider is among the overlaps, so one contact or fewer means
                // nothing else is touching it, i.e. airborne.
                int		numContacts = Physics2D.OverlapAreaNonAlloc(	myCollider.bounds.min,
                                                                        myCollider.bounds.max, 
                                                                        _collisions);

                if(numContacts <= 1 && !physicD.isKinematic && physicD.IsAwake())
                {
                    // sqrMagnitude is compared directly to _interestingVelocity, so the threshold
                    // acts as a squared speed.
                    if(physicD.velocity.sqrMagnitude > _interestingVelocity)
                    {
                        float oldHang = _hangTime;
                        _hangTime += Time.deltaTime;
                        // Awarded once per life, on the frame hang time crosses 2 seconds.
                        if(StylePoints && !_hangTimeAwarded && oldHang < _hangTimeForStyle && _hangTime >= _hangTimeForStyle)
                        {
                            StylePointsManager.GetInstance().TriggerStyle(StylePointsManager.StyleType.HANG_TIME, 0, transform.position);
                            _hangTimeAwarded = true;
                        }
                    }
                }
            }

            OnUpdate();
        }
    }

    /// <summary>
    /// Smoke is detached back to the pool and stopped before death so it survives and is reusable
    /// after this object goes away.
    /// </summary>
    protected override void OnKilled()
    {
        if(_lightSmoke != null)
        {
            ObjectPool.GetInstance().ReparentObject(_lightSmoke);
            _lightSmoke.GetComponent<ParticleSystem>().Stop();
            _lightSmoke = null;
        }

        if(_heavySmoke != null)
        {
            ObjectPool.GetInstance().ReparentObject(_heavySmoke);
            _heavySmoke.GetComponent<ParticleSystem>().Stop();
            _heavySmoke = null;
        }

        base.OnKilled();
    }

    void OnDestroy()
    {
        Destroy(Visuals);
        Visuals = null;
        Prefab = null;
    }

    /// <summary>
    /// Does nothing when already dead, which keeps chain reactions from exploding the same enemy
    /// twice.
    /// </summary>
    public void	Explode()
    {
        if(_state != State.DEAD)
        {
            // Create the visible explosion.
            GameObject go = ObjectPool.GetInstance().GetObjectForType("EnemyExplosion", false);
            go.transform.position = transform.position;
            VFXUtils.PlayFVX(go);

            // AOE explosion process
            Vector3 rotOrigin = transform.rotation * ExplosionOrigin;
            Vector3 pos = transform.position + rotOrigin;

            // Find all objects within our explosion radius
            Collider2D[] hits = Physics2D.OverlapCircleAll(pos, ExplosionRadius);

            for(int i = 0; i < hits.Length; i++)
            {
                // Don't blow ourself up, nor a collider with no body (the ground)
                if(hits[i].attachedRigidbody == null || hits[i].attachedRigidbody.gameObject == gameObject)
                {
                    continue;
                }

                // Find the direction between the explosion and the object
                Vector3 offset = hits[i].attachedRigidbody.transform.position - transform.position;

                // If the object is on the ground or below the ground, pretend that it's willing to fly up so
                // that it looks a little nicer.
                if(offset.y < 0)
                {
                    offset.y = 0;
                }

                // Add the upwards blast because I feel like it
                offset.y += UpwardBlast;

                // Multiply the final direction by the force for the final force vector
                Vector2 fx = offset.normalized * ExplosionForce;

                // Does object accept explosion effects?
                DestructibleBase	targetDestr = hits[i].attachedRigidbody.gameObject.GetComponent<DestructibleBase>();
                if(targetDestr != null)
                {
                    // Yes it does, we call that object's explosion function with the force vector.
                    targetDestr.ExplosionEffect(fx, hits[i].attachedRigidbody, chainIndex + 1);
                }
            }

            // Combo triggers from the third link onward (chainIndex 2) and reports the chain
            // length, e.g. chainIndex 2 reports 3.
            if(StylePoints && chainIndex >= 2)
            {
                Vector3 comboPos = transform.position;
                comboPos.y += 1.5f;
                StylePointsManager.GetInstance().TriggerStyle(StylePointsManager.StyleType.COMBO, chainIndex + 1, comboPos);
            }

            if(ExplosionSound != null)
            {
                ExplosionSound.PlayRandomClip(1f);
            }

            if(ExplosionSweet != null)
            {
                ExplosionSweet.PlayRandomClip(0.5f);
            }

            // Kill ourselves
            Kill();

            // Drop off soldier
            if(Soldier != null && GameLogic.GetInstance().IsAtomic == false)
            {
                GameObject soldierClone = ObjectPool.GetInstance().GetObjectForType(Soldier.name, false);
                Soldier soldierComp = soldierClone.GetComponent<Soldier>();
                soldierComp.Reset();
                soldierClone.transform.position = transform.position;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // hang time multiplier
        float hangTimeMultiplier = (1+_hangTime) * (1+_hangTime);

        DestructibleBase	targetDestr = collision.gameObject.GetComponent<DestructibleBase>();
        if(targetDestr != null)
        {
            _trackRotation = false;
            float dmg = targetDestr.CollisionDamage * collision.relativeVelocity.magnitude * hangTimeMultiplier;
            // Damage is the other body's CollisionDamage times impact speed; impacts with bodies
            // that are neither destructible nor ground do no damage.
            _hp -= dmg;

            if(StylePoints && targetDestr.GetComponent<Missile>() != null)
            {
                _missileStrikes++;
                // Exactly the third missile hit awards a juggle; further hits award nothing more.
                if(_missileStrikes == 3)
                {
                    StylePointsManager.GetInstance().TriggerStyle(StylePointsManager.StyleType.JUGGLE, 0, transform.position);
                }
            }
        }
        else if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            _trackRotation = false;
            float dmg = _groundDamage * collision.relativeVelocity.magnitude * hangTimeMultiplier;
            _hp -= dmg;
        }

        if(!Indestructible)
        {
            if(_hp <= 0)
            {
                // we've been reduced to 0 health by this motion; handle death
                if(targetDestr != null && targetDestr.chainIndex > chainIndex)
                {
                    chainIndex = targetDestr.chainIndex;
                }
                Explode();
            }
            else if(_hp <= MaxHP / 3)
            {
                // we've taken more than 2/3 damage; heavy damaged visual du-jour
                if(_state != State.HEAVYDAMAGE)
                {
                    _state = State.HEAVYDAMAGE;

                    if(_lightSmoke != null)
                    {
                        _lightSmoke.GetComponent<ParticleSystem>().Stop();
                    }

                    // Heavy smoke replaces light smoke; light smoke is stopped but kept so
                    // OnKilled still returns it to the pool.
                    _heavySmoke = ObjectPool.GetInstance().GetObjectForType("HeavySmoke", false);
                    _heavySmoke.transform.position = transform.position;
                    _heavySmoke.transform.SetParent(transform);
                    VFXUtils.PlayFVX(_heavySmoke);
                }
            }
            else if(_hp <= (MaxHP * 2 / 3) && _state != State.LIGHTDAMAGE)
            {
                // we've taken >1/3 and <=2/3 damage so lite damage
                _state = State.LIGHTDAMAGE;
                _lightSmoke = ObjectPool.GetInstance().GetObjectForType("LightSmoke", false);
                _lightSmoke.transform.position = transform.position;
                _lightSmoke.transform.SetParent(transform);
                VFXUtils.PlayFVX(_lightSmoke);
            }
        }

        // Any landing or hit ends the airborne run, so multipliers don't stack across contacts.
        _hangTime = 0;
    }

    // Respond to explosion shockwaves
    public override void ExplosionEffect(Vector2 forceVec, Rigidbody2D attachedRigidBody, int chainIndex)
    {
        // Being blasted restarts flip tracking and hang time for the new flight.
        _trackRotation = true;
        _hangTime = 0;

        base.ExplosionEffect(forceVec, attachedRigidBody, chainIndex);

        // enemies turn off their motion scripts when they get hit by an explosion, which lets vfx sink in
        MotionBehavior		mb = GetComponent<MotionBehavior>();
        if(mb != null)
        {
            mb.enabled = false;
        }
    }
}
