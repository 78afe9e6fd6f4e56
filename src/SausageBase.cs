using UnityEngine;

/// <summary>
/// A bomb dropped by the bomber. It falls facing its velocity until its first collision, which
/// plays its impact effect and marks the impact; subclasses decide what the impact does.
/// </summary>
public class SausageBase : DestructibleBase
{
    // Localisation keys shown by the mission briefing
    public string Name;
    public string Description;
    // Sprite names in the HUD's ammo list and in the mission briefing
    public string IconFile;
    public string BriefingImageFile;

    // Pooled effect and sound played where the bomb hits; either may be left unset
    public GameObject ImpactVFX;
    public AudioClip ImpactSound;

    // Real seconds of near-frozen game time on a hit
    protected const float _hitchTime = 0.05f;

    protected bool _impact = false;
    protected bool _autoRotate = true;

    /// <summary>
    /// Puts the bomb back to its prefab state for a new drop.
    /// </summary>
    public virtual void Reset()
    {
        _autoRotate = true;
        chainIndex = 0;
    }

    /// <summary>
    /// Called when a pooled bomb leaves the bomber: the velocity given by the dropper is kept.
    /// </summary>
    public void OnRelease()
    {
        _impact = false;
        Reset();

        Rigidbody2D rigid = GetComponent<Rigidbody2D>();
        rigid.isKinematic = false;
        // A reused bomb must not keep the spin of its last drop.
        rigid.angularVelocity = 0.0f;
    }

    public override void OnImpact()
    {
        _impact = true;
    }

    protected virtual void Update()
    {
        if (_autoRotate && !_impact)
        {
            Rigidbody2D rigid = GetComponent<Rigidbody2D>();
            Vector2 velocity = rigid.velocity;
            // Below the interesting speed the heading is noise, so the last heading is kept.
            if (velocity.sqrMagnitude > _interestingVelocity)
            {
                float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                rigid.angularVelocity = 0.0f;
            }
        }

        // Keeps the bomb interesting to the camera while it moves.
        OnUpdate();
    }

    public void ForceScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, 1.0f);
    }

    /// <summary>
    /// The look and feel of a hit: the pooled effect at the point of contact, the impact sound, a
    /// camera shake and a short hitch of game time.
    /// </summary>
    protected void ImpactFX(Collision2D collision)
    {
        Vector3 hitPoint = transform.position;
        if (collision.contacts.Length > 0)
        {
            hitPoint = collision.contacts[0].point;
        }

        if (ImpactVFX != null)
        {
            GameObject effect = ObjectPool.GetInstance().GetObjectForType(ImpactVFX.name, false);
            if (effect != null)
            {
                effect.transform.position = hitPoint;
                VFXUtils.PlayFVX(effect);
            }
        }

        if (ImpactSound != null)
        {
            SoundManager.PlaySfx(ImpactSound);
        }

        if (GameLogic.GetInstance() != null && GameLogic.GetInstance().GetCameraController() != null)
        {
            GameLogic.GetInstance().GetCameraController().ExecuteCameraShake();
        }

        TimeHitch.HitchTime(_hitchTime);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first collision counts as the impact; later bounces do nothing here.
        if (!_impact)
        {
            ImpactFX(collision);
            OnImpact();
        }
    }
}
