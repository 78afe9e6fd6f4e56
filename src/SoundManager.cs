using UnityEngine;

/// <summary>
/// Plays the game's sounds: effects, once each, on one AudioSource and the looping music on
/// another. The static calls reach the instance among the boot objects; with none they play
/// nothing.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// The interface sounds, each the index of its clip in oSfx.
	/// </summary>
	public enum Sfx
	{
		SELECT,
		CANCEL
	}

	/// <summary>
	/// One clip for each Sfx, in the enum's order.
	/// </summary>
	public AudioClip[] oSfx;
	public AudioClip oMusic;

	private static SoundManager _instance = null;

	private AudioSource _sfxSource;
	private AudioSource _musicSource;

	protected SoundManager()
	{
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

		_sfxSource = gameObject.AddComponent<AudioSource>();
		_sfxSource.loop = false;

		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
	}

	/// <summary>
	/// Plays the clip once over whatever is playing, at volume times the effects source's volume.
	/// </summary>
	public static void PlaySfx(AudioClip clip, float volume = 1f)
	{
		if (_instance == null || clip == null)
		{
			return;
		}
		_instance._sfxSource.PlayOneShot(clip, volume);
	}

	public static void PlaySfxById(Sfx id)
	{
		if (_instance == null)
		{
			return;
		}
		int index = (int)id;
		if (_instance.oSfx == null || index >= _instance.oSfx.Length || _instance.oSfx[index] == null)
		{
			Debug.LogWarning("SoundManager has no clip for " + id);
			return;
		}
		PlaySfx(_instance.oSfx[index]);
	}

	/// <summary>
	/// Starts the music from its beginning; music already playing goes on undisturbed.
	/// </summary>
	public static void PlayMusic()
	{
		if (_instance == null || _instance._musicSource.isPlaying)
		{
			return;
		}
		if (_instance.oMusic == null)
		{
			Debug.LogWarning("SoundManager has no music clip");
			return;
		}
		_instance._musicSource.clip = _instance.oMusic;
		_instance._musicSource.Play();
	}

	public static void StopMusic()
	{
		if (_instance == null)
		{
			return;
		}
		_instance._musicSource.Stop();
	}
}
