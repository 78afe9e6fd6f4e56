using UnityEngine;

/// <summary>
/// Records the play of a level for a replay. There is no video device here, so a recording is its
/// start, its length and its labels; the recording it ends is logged.
/// </summary>
public class ReplayManager : MonoBehaviour
{
	private static ReplayManager _instance = null;

	private bool _isRecording = false;
	private float _recordingStart = 0.0f;
	/// <summary>
	/// Real seconds that the last ended recording ran; -1 before any ended.
	/// </summary>
	private float _lastDuration = -1.0f;
	private string _lastLevel = "";
	private int _lastScore = 0;

	protected ReplayManager()
	{
	}

	public static ReplayManager GetInstance()
	{
		return _instance;
	}

	protected void Awake()
	{
		// As ObjectPool does: the first instance stays, a later duplicate destroys its object.
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// Starts a new recording; one already running is ended first.
	/// </summary>
	public void StartRecording()
	{
		if (_isRecording)
		{
			StopRecording();
		}
		_isRecording = true;
		// Real time, since the level's time is sped up by fast-forward and stopped by pause.
		_recordingStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Ends the running recording; with none running it does nothing.
	/// </summary>
	public void StopRecording()
	{
		if (!_isRecording)
		{
			return;
		}
		_isRecording = false;
		_lastDuration = Time.realtimeSinceStartup - _recordingStart;
		// The ended recording is the last one now, still without labels.
		_lastLevel = "";
		_lastScore = 0;
		Debug.Log("Replay: recording ended after " + _lastDuration.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s");
	}

	/// <summary>
	/// Labels the last recording with its level and score.
	/// </summary>
	public void SetMetaData(string level, int score)
	{
		if (_lastDuration < 0.0f)
		{
			Debug.LogWarning("Replay: no recording to label with " + level);
			return;
		}
		_lastLevel = level;
		_lastScore = score;
		Debug.Log("Replay: recording of " + _lastDuration.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s labelled " + _lastLevel + ", score " + _lastScore);
	}
}
