/*
 * Speeds particle playback by the inverse of timeScale, e.g. 0.01 gives 100, so effects keep
 * real-time pace.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class VFXScalePlayback : MonoBehaviour
{
	private ParticleSystem _particleSystem;
	
	void Awake()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}
	
	void LateUpdate()
	{
		if (_particleSystem != null && Time.timeScale > 0f)
		{
			_particleSystem.playbackSpeed = 1f / Time.timeScale;
		}
	}
}
