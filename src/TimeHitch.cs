/*
 * Slows game time to 1% for a given number of real seconds, then an instance's Update restores
 * normal speed; real time is used because timeScale does not affect it.
 */
using UnityEngine;

public class TimeHitch : MonoBehaviour
{	
	private static float _hitchEnd;
	private static bool _isActive = false;
	// Use this for initialization
	void Start ()
	{
		_hitchEnd = Time.realtimeSinceStartup;
		_isActive = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_isActive && _hitchEnd <= Time.realtimeSinceStartup)
		{
			Time.timeScale = 1f;
			_isActive = false;
		}
	}

	public static void HitchTime(float time)
	{
		_hitchEnd = Time.realtimeSinceStartup + time;
		_isActive = true;
		Time.timeScale = 0.01f;
	}
}
