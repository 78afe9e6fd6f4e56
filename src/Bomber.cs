/*
 * Flies a bomber sideways with a sine bob, drops a preloaded list of sausages one at a time from
 * the object pool, and runs engine audio through a fade-in, play, fade-out and stop state machine.
 * Expected order: AssignLoad stores the load and base height, SetStartPosition places the bomber
 * and starts the fade-in, then DoUpdate runs each frame and DropBomb is called whenever a drop is
 * wanted. DoUpdate is not a Unity message, so it advances only when another component calls it.
 * Each successful drop starts the fade-out, as does EndRun.
 */
using UnityEngine;

public class Bomber : MonoBehaviour
{
    public float speed = 2f;
    public const float DropSpeed = 7f;

    public float floatAmplitude = 0.15f;
    public const float dropDelay = 0.35f;

    public GameObject Sausage;
    public AudioPool DropSounds;
    public AudioClip EngineSound;

    

    const float _fadeInTime = 2f; // time to fade in engine audio when bomber enters
    const float _fadeOutTime = 2f; // time to fade engine audio when bomber is complete through level
    const float _maxEngineVolume = 0.1f; // max volume in the fade process
    const float _pitchAwayTime = 0.25f; // time to make audio pitch go from toward to away
    const float _pitchToward = 1f;
    const float _pitchAway = 0.71f; // pitch when moving away (making a doppler fx);
    const float FADEAMOUNT = 0.1f;

    private float lastDropTime;

    private GameObject[] _load;

    private int _currentBombIndex;
    private Vector3 _basePosition;
    private AudioSource _audioSource;
    private float _fadeInAmount;
    private float _fadeOutAmount;
    private float _pitchAwayAmount;

    private enum AudioState
    {
        FADE_IN,
        PLAY,
        FADE_OUT,
        STOP
    }
    private AudioState _engineAudioState;

    void Awake()
    {
        // Both rates are 0.05 volume per second. Fading in from 0.01 to the 0.1 cap takes about
        // 1.8 s, and fading out from 0.1 to 0 takes 2 s.
        _fadeInAmount = FADEAMOUNT * 0.5f;
        _fadeOutAmount = FADEAMOUNT * 0.5f;
        _audioSource = GetComponent<AudioSource>();
        _engineAudioState = AudioState.STOP;
    }

    // Start is called before the first frame update
    void Start()
    {
        lastDropTime = 0f;
        _currentBombIndex = 0;
    }

    public void DoUpdate(bool canDrop, bool canMove)
    {
        if(canMove) {

            Vector3 newPosition = transform.position;
            // Position changes only when canMove is true, but the audio states below advance
            // either way.
            newPosition.x += speed * Time.deltaTime;
            // Height is computed from _basePosition rather than the current y, so the bob never
            // drifts. It has amplitude 0.15 and a period of about 3.14 s.
            newPosition.y = _basePosition.y + Mathf.Sin(Time.time * 2.0f) * floatAmplitude;
            transform.position = newPosition;
        }

        // SOUND
        if (_engineAudioState == AudioState.FADE_IN) {
            // Once volume reaches the cap the state becomes PLAY, in which nothing changes per
            // frame.
            _audioSource.volume += _fadeInAmount * Time.deltaTime;
            if (_audioSource.volume >= _maxEngineVolume) {
                _audioSource.volume = _maxEngineVolume;
                _engineAudioState = AudioState.PLAY;
            }
        }
        else if (_engineAudioState == AudioState.FADE_OUT) {
            
            // Pitch glides down to 0.71 at the rate set in FadeOut, independently of volume. STOP
            // comes only from volume reaching zero and leaves the source playing silently; only
            // OnDestroy calls Stop.
            _audioSource.pitch -= _pitchAwayAmount * Time.deltaTime;
            if (_audioSource.pitch <= _pitchAway) {
                _audioSource.pitch = _pitchAway;
            }

            _audioSource.volume -= _fadeOutAmount * Time.deltaTime;
            if (_audioSource.volume <= 0.0f) {
                _audioSource.volume = 0.0f;
                _engineAudioState = AudioState.STOP;
            }
        }
    }

    /// <summary>
    /// Returns true only when a sausage was released, which needs an assigned load, sausages left,
    /// and at least 0.35 s since the last drop. lastDropTime starts at 0, so the first drop waits
    /// until Time.time reaches 0.35.
    /// </summary>
    public bool DropBomb()
    {
        if (_load == null)
        {
            return false;
        }

        if (_currentBombIndex < _load.Length)
        {
            bool timeToDrop = Time.time >= lastDropTime + dropDelay;
            if (timeToDrop)
            {
                lastDropTime = Time.time;

                Vector3 newPos = transform.position;
                // Uses the base height rather than the bobbing height, so every drop starts
                // exactly 0.18 above the base.
                newPos.y = _basePosition.y + 0.18f; // make sure sausage shows up at the same point above each base
                GameObject newSausage = ObjectPool.GetInstance().GetObjectForType(_load[_currentBombIndex].name, false);
                newSausage.transform.position = newPos;
                newSausage.transform.rotation = Quaternion.identity; // keep it from rotating manually
                Rigidbody2D newSausage_rb = newSausage.GetComponent<Rigidbody2D>();

                // The sideways launch speed is fixed at 7 and does not depend on the bomber's
                // speed.
                newSausage_rb.velocity = new Vector2(DropSpeed, 0);

                newSausage.GetComponent<SausageBase>().OnRelease();
                _currentBombIndex++;

                // sound
                if (DropSounds != null)
                {
                    DropSounds.PlayRandomClip(0.8f);
                }

                // Each drop recomputes the pitch rate from the current pitch, so once pitch is
                // already at 0.71 the rate becomes zero.
                FadeOut();
                return true;
            }
        }
        return false;
    }

    public void AssignLoad(GameObject[] load)
    {
        _load = load;
        _currentBombIndex = 0;
        // The base height is captured from the current transform here, and a later
        // SetStartPosition overwrites it.
        _basePosition = transform.position;
    }

    public void SetStartPosition(Vector3 startPos)
    {
        _basePosition = startPos;
        transform.position = startPos;
        FadeIn();
    }

    public void EndRun()
    {
        FadeOut();
    }

    void OnDestroy()
    {
        if (_audioSource != null)
            _audioSource.Stop();
    }

    private void FadeIn()
    {
        // Volume restarts at 0.01 and pitch at 1 on every fade-in.
        _audioSource.volume = FADEAMOUNT * 0.1f;
        _engineAudioState = AudioState.FADE_IN;
        _audioSource.Play();
        _audioSource.pitch = _pitchToward;
    }

    private void FadeOut()
    {
        _engineAudioState = AudioState.FADE_OUT;
        // The rate brings pitch to 0.71 in 0.25 s. For example, from pitch 1 it is (1 - 0.71) /
        // 0.25 = 1.16 per second.
        _pitchAwayAmount = (_audioSource.pitch - _pitchAway) / _pitchAwayTime;
    }
}
