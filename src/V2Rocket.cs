/*
 * Treats a destructible enemy as a dormant rocket that launches when hit, when caught in an
 * explosion, or when damaged to 80% of its max HP. Launching applies thrust and spin, pushes
 * nearby rigidbodies, and schedules arming, a sound cue and self-detonation; each later update
 * steers, thrusts and checks whether to explode. When killed it stops its trail and sound and
 * scatters three poppers.
 */
using UnityEngine;

public class V2Rocket : DestructibleEnemy
{
	private const float _lifetimeMin = 3.5f;
	private const float _lifetimeMax = 4.0f;
	private const float _maxHeight = 20f;
	private const float _rotateSpeed = 45f;
	private const float _maximumSpeed = 5.0f;

	public GameObject launchVFX;
	public AudioClip[] launchSound;
	public AudioClip[] launchSweet;
	private GameObject _smokeTrailVFX;

	private float _timeToArm = 1.5f;
	private float _timeToSweet = 0.75f;
	/// <summary>
	/// Minimum seconds between cue sounds, shared by all rockets through the static _lastSweetPlay.
	/// </summary>
	public const float _sweetDelay = 45;

	private bool _impact = false;
	private bool _isArmed;
	private float _armTime;
	private static float _lastSweetPlay;
	private bool _sweetTriggered;
	private float _sweetTime;
	private float _explosionTime;
	AudioClip _currentLaunchSound;
	AudioClip _currentSweetSound;

	public AudioSource MainAudio;
	public AudioSource SweetAudio;

	protected override void OnAwake()
	{
		if (_lastSweetPlay == 0)
		{
			// Backdates the last play by the full delay so the first rocket's cue is not held
			// back.
			_lastSweetPlay = Time.time - _sweetDelay;
		}
	}

	// Update is called once per frame
	public override void OnUpdate()
	{
		_hangTime = 0f;

		// _impact is set by LaunchRocket, so this launches only once.
		if(!_impact && _hp <= MaxHP * 0.8f)
		{
			LaunchRocket();
		}
	
		if(_impact)
		{
			Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();

			if (!_isArmed && Time.time >= _armTime)
			{
				_isArmed = true;
			}

			// The cue fires at most once per launch, 0.75 s after launch, and only if 45 s have
			// passed since any rocket last played one.
			if (!_sweetTriggered && Time.time >= _sweetTime && launchSweet != null && launchSweet.Length > 0 && SweetAudio != null && Time.time >= _lastSweetPlay + _sweetDelay)
			{
				_currentSweetSound = launchSweet[Random.Range(0, launchSweet.Length)];
				SweetAudio.clip = _currentSweetSound;
				SweetAudio.Play();
				_lastSweetPlay = Time.time;
				_sweetTriggered = true;
			}

			if (_isArmed)
			{
				Quaternion targetRotation = Quaternion.AngleAxis(0, Vector3.forward);
				// Once armed, 1.5 s after launch, the rocket turns toward upright at 45 degrees
				// per second, and its velocity is redirected along its nose while keeping its
				// speed.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, _rotateSpeed * Time.deltaTime);
				rb2d.velocity = transform.up * rb2d.velocity.magnitude;
			}

			// Thrust is applied only while speed is below 5, which caps how fast it climbs.
			if (rb2d.velocity.magnitude < _maximumSpeed)
			{
				rb2d.AddRelativeForce(Vector3.up * _maxHeight * rb2d.mass);
			}

			if (Time.time >= _explosionTime)
			{
				Explode();
			}

			// Detonates at the scheduled time or on climbing 20 units above the floor, whichever
			// comes first.
			float floorHeight = GameLogic.GetInstance().Floor + _maxHeight;
			if (transform.position.y >= floorHeight)
			{
				Explode();
			}
		}

		base.OnUpdate();
	}

	protected override void OnKilled()
	{
		//Catch up on killing the smoke trail
		if (_smokeTrailVFX != null)
		{
			// The trail is stopped and unparented so it no longer follows the rocket's transform.
			_smokeTrailVFX.GetComponent<ParticleSystem>().Stop();
			_smokeTrailVFX.transform.parent = null;
		}
		if (MainAudio != null)
		{
			MainAudio.Stop();
		}

		//Popper
		float ang = 15f;
		float xOffset = -0.5f;

		// Three poppers spread at x offsets -0.5, 0 and 0.5 with angles 15, -10 and -35 degrees.
		for (int i = 0; i < 3; ++i)
		{
			GameObject popper = ObjectPool.GetInstance().GetObjectForType("popper", false);

			if (popper != null)
			{
				Vector3 pos = transform.position;
				pos.x += xOffset + 0.5f * i;
				popper.transform.position = pos;
				popper.transform.rotation = Quaternion.AngleAxis(ang + -25f * i, Vector3.forward);

				Popper popperScript = popper.GetComponent<Popper>();
				popperScript.LaunchMissile(300f);
			}
		}


		base.OnKilled();
	}

	public override void OnImpact()
	{
		//Trigger launch
		if (!_impact)
		{
			LaunchRocket();
		}
	}

	public override void ExplosionEffect (Vector2 force, Rigidbody2D body, int chainIdx) 
	{ 
		// trigger the rocket
		OnImpact();

		// chain reaction
		if (chainIdx > chainIndex)
		{
			chainIndex = chainIdx;
		}
	}

	public void LaunchRocket()
	{
		//Set up the v2 as a rocket
		Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();
		rb2d.isKinematic = false;
		rb2d.AddRelativeForce(Vector3.up * 500f * rb2d.mass);
		
		// Integer Range excludes 10, so 0 to 4 spin one way and 5 to 9 the other, even odds;
		// torque magnitude is 100 to 200 in that direction.
		float rotDir = Random.Range(0, 10) < 5 ? -1f : 1f;
		float torqueForce = Random.Range(100f * rotDir, 200f * rotDir);
		rb2d.AddTorque(torqueForce);

		//Track so we can self explode later.
		_impact = true;
		
		Vector3 pos = transform.position;

		//And explode outward.
		Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, ExplosionRadius);
		
		for (int i = 0; i < colliders.Length; i++)
		{
			// Skips colliders without a rigidbody and the rocket's own body.
			if(colliders[i].attachedRigidbody == null || colliders[i].attachedRigidbody.gameObject == gameObject)
			{
				continue;
			}
			
			Vector3 delta = colliders[i].attachedRigidbody.transform.position - transform.position;
			Vector2 forceVec = delta.normalized * 600f;
			
			//Call explode on all destructibles in range
			DestructibleBase destructible = colliders[i].attachedRigidbody.gameObject.GetComponent<DestructibleBase>();
			if (destructible != null)
			{
				// Neighbours receive chainIndex plus one, so the chain deepens with each rocket it
				// sets off.
				destructible.ExplosionEffect(forceVec, colliders[i].attachedRigidbody, chainIndex + 1);
			}
		}
		
		//Set up our explosion and drift here (higher = more time to sweeten music :)
		float life = Random.Range(_lifetimeMin, _lifetimeMax);
		// A lifetime of 3.5 to 4 s sets when the rocket self-detonates.
		_explosionTime = Time.time + life;

		_isArmed = false;
		_armTime = Time.time + _timeToArm;

		_sweetTriggered = false;
		_sweetTime = Time.time + _timeToSweet;

		//Track
		_trackRotation = true;

		//Play fx
		if(launchVFX != null)
		{
			VFXUtils.PlayFVX (launchVFX);
		}

		// onlyPooled is false, so an instance is created when none is pooled; parenting it to the
		// rocket makes the trail follow it.
		_smokeTrailVFX = ObjectPool.GetInstance().GetObjectForType("SmokeTrail", false);
		VFXUtils.PlayFVX (_smokeTrailVFX);
		_smokeTrailVFX.transform.parent = transform;
		_smokeTrailVFX.transform.localPosition = Vector3.zero;
		
		//Play Sound
		if(launchSound != null && launchSound.Length > 0 && MainAudio != null)
		{
			_currentLaunchSound = launchSound[Random.Range(0, launchSound.Length)];
			MainAudio.clip = _currentLaunchSound;
			MainAudio.Play();
		}
	}
}
