/*
 * Moves Target at constant velocity between its starting position and EndPoint, either back and
 * forth or repeating one way, optionally flipping its sprite. Start turns the trip into a
 * per-second velocity, makes any Rigidbody2D kinematic, and sets a loop counter. Each Update
 * advances one step and detects overshoot with a dot product. On overshoot it snaps to the
 * endpoint and reverses (ping-pong) or returns to the start. When LoopsLimit is zero or less the
 * counter never decreases, so motion repeats forever.
 */
using UnityEngine;

public class MotionBehavior : MonoBehaviour
{
    public float AnimationDuration = 1;
    public Transform EndPoint;
    public int LoopsLimit = 0;
    public bool PingPong = true;
    public bool FlipHorizontally = false;
    public DestructibleBase Target;

    private Vector3 _Delta;
    private Vector3 _Start;
    private Vector3 _End;
    /// <summary>
    /// Stays -1 if Start returned early for a missing Target; Update also returns early in that
    /// case.
    /// </summary>
    private int _RemainingLoop = -1;

    // Use this for initialization
    protected void Start()
    {
        if(!SafeToProcess(true)) return;

        _Start = Target.transform.position;
        _End = EndPoint.position;
        // Turn the complete trip delta into a delta per second
        _Delta = (_End - _Start) / AnimationDuration;

        // Update Sprite
        FlipSpriteForDirection();

        // FIX for rigidbody flailing
        if (Target.GetComponent<Rigidbody2D>() != null)
            Target.GetComponent<Rigidbody2D>().isKinematic = true;

        // FIX for trailing numbers
        if (LoopsLimit > 0)
        {
            // Counts legs: LoopsLimit 3 gives 6 legs (three round trips) with PingPong, or 3
            // passes without it.
            _RemainingLoop = LoopsLimit;
            // Make ping pong animations full round trip
            if (PingPong)
                _RemainingLoop *= 2;
        }
        else
        {
            // This value is never decremented, because decrementing requires LoopsLimit > 0.
            _RemainingLoop = 1;
        }
    }
	
    // Update is called once per frame
    protected void Update()
    {
        if(!SafeToProcess(false)) return;

        if (_RemainingLoop > 0)
        {
            var NewPos = Target.transform.position + _Delta * Time.deltaTime;

            var AnimationEndPoint = GetAnimationEndPoint();
            // Get remaining delta to the end point
            var RemainingDelta = AnimationEndPoint - NewPos;

            // If distance covered so far is greater than the delta to end point
            bool ProcessedEndPoint = Vector3.Dot(_Delta, RemainingDelta) < 0;
            // A negative dot product means NewPos has passed the endpoint along the direction of
            // travel, so that frame snaps instead of moving to NewPos.
            if (ProcessedEndPoint)
            {
                if (LoopsLimit > 0)
                    _RemainingLoop--;

                if (PingPong)
                {
                    Target.transform.position = AnimationEndPoint;

                    // Reversing the velocity also makes GetAnimationEndPoint return the other end
                    // from the next frame.
                    _Delta *= -1;
                    FlipSpriteForDirection();
                }
                else
                {
                    // While loops remain the target jumps back to _Start; on the last pass it
                    // parks at _End, and the zero counter stops all further motion.
                    if (_RemainingLoop > 0)
                        Target.transform.position = _Start;
                    else
                        Target.transform.position = _End;
                }
            }
            else
            {
                Target.transform.position = NewPos;
            }
        }
    }

    protected void OnDestroy()
    {
        if(!SafeToProcess(false)) return;
    }

    void FlipSpriteForDirection()
    {
        if (FlipHorizontally)
        {
            Vector3 Scale = Target.transform.localScale;
            // Moving right gives a negative x scale and moving left a positive one, keeping the
            // scale's magnitude.
            if (_Delta.x > 0)
                Scale.x = -Mathf.Abs(Scale.x);
            else
                Scale.x = Mathf.Abs(Scale.x);
            Target.transform.localScale = Scale;
        }
    }

    Vector3 GetAnimationEndPoint()
    {
        if (PingPong)
        {
            var Trip = _End - _Start;
            // The direction is read from the sign of the velocity projected on the outbound trip.
            bool IsGoingBack = Vector3.Dot(_Delta, Trip) < 0;
            return IsGoingBack ? _Start : _End;
        }
        else
        {
            return _End;
        }
    }

    /// <summary>
    /// Returns false when Target is null, and logs an error only when called from Start.
    /// </summary>
    bool SafeToProcess(bool throwError)
    {
        if (Target == null)
        {
            if (throwError)
            {
                Debug.LogError("Unable to run a MotionBehavior without a target!");
            }

            return false;
        }

        return true;
    }
}
