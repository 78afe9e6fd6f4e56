/*
 * Moves an orthographic 2D camera each frame in one of three modes held in CurrentTarget. Overview
 * pans back and forth between the level's horizontal ends. FreeFloat follows touch drags along x
 * and coasts on decaying momentum. Bomber frames the player's bomber or, once a bomb is dropped,
 * the destructibles still moving. Update caches the drag delta and LateUpdate uses it, then
 * applies any running shake and clamps the result inside the extents from SetExtents. The
 * SmoothDamp states velocity and zoomVelocity are shared across modes and are zeroed on some mode
 * switches, so one mode's speed does not carry into the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Orthographic half-height bounds that the Bomber-mode zoom is clamped to after damping.
    /// </summary>
    const float _maxZoomIn = 4.8f;
    const float _maxZoomOut = 13.0f;
    /// <summary>
    /// SmoothDamp times for zoom: zooming out settles in about 0.03 s, zooming in in about 1 s.
    /// </summary>
    const float _zoomOutTime = 0.03f;
    const float _zoomInTime = 1.0f;

    const float _maxAspect = 1.78f;
    const float _minAspect = 1.33f;

    /// <summary>
    /// Margin in world units added left, right and above the framed targets; the lookahead is how
    /// far ahead each target's velocity is projected.
    /// </summary>
    const float _borderWidth = 2.0f;
    const float _lookaheadSeconds = 0.25f;

    /// <summary>
    /// Per-frame multiplier for FreeFloat momentum after release; after 20 frames about 0.36 of the
    /// speed remains (0.95^20).
    /// </summary>
    const float _drag = 0.95f;

    /// <summary>
    /// Used as a 0.1-unit distance threshold for turning the Overview pan, not as a smoothing time.
    /// </summary>
    const float camSmoothTimeUltra = 0.1f;

	const float camSmoothTimeFast = 0.2f;
	const float camSmoothTimeMed = 0.35f;
	const float camSmoothTimeSlow = 0.5f;
	const float camSmoothTimeOverview = 1.5f;

	const float camSmoothTimeY = 0.01f;

    /// <summary>
    /// Orthographic size used by Overview and SetToNeutral.
    /// </summary>
    const float _neutralOrtho = 8.9f;

    Camera _camera;
    List<GameObject> _targets;
    GameObject _playerBomber;
    /// <summary>
    /// Level extents; _xMax and _yMin stay 0 until SetExtents is called.
    /// </summary>
    float _xMin = -35.0f;
    float _xMax;
    float _yMin;

    /// <summary>
    /// Padded horizontal span of the Bomber-mode targets, kept as fields so OnDrawGizmos can draw
    /// it.
    /// </summary>
    float targetMinX;
    float targetMaxX;

    /// <summary>
    /// Seconds Bomber mode holds still with no targets before it falls back to Overview.
    /// </summary>
    const float _noInterestingLimit = 1.0f;

    bool _desaturating;
    float _desaturateSpeed = 1.0f;
    ColorCorrectionCurves _curves;

    /// <summary>
    /// _dragDelta is the screen-space drag cached in Update; _momentum is the last world-space drag
    /// step, reused after release.
    /// </summary>
    Vector2 _dragDelta;
    Vector2 _momentum;

    float zoomVelocity;

    public enum PanTarget
    {
        None,
        Bomber,
        Overview,
        FreeFloat
    };
    public PanTarget CurrentTarget;

    public enum PanDirection
    {
        Left,
        Right
    };
    PanDirection _panDirection;

    public delegate void PanDelegate(bool touch);
    /// <summary>
    /// Static, so one callback is shared by every instance. It gets true on FreeFloat frames with a
    /// touch, false on other Overview and FreeFloat frames, and is not called in Bomber mode.
    /// </summary>
    static PanDelegate _panDelegate = null;

    /// <summary>
    /// SmoothDamp velocity for x and y position, shared by Overview and Bomber tracking.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    Vector3 NextCamPos;

    /// <summary>
    /// Orthographic size the position clamp works with; it can differ from the camera's actual
    /// size, as in SetExtents.
    /// </summary>
    float _targetOrtho;
    float _lastInterestingTime;

    // Variables used to calculate screen shake
    Vector3 PreShakePosition;
    Quaternion PreShakeRotation;
    /// <summary>
    /// ShakeIntensity falls by ShakeDecay each frame; with the defaults 0.05 and 0.0005 a shake
    /// lasts 100 frames.
    /// </summary>
    float ShakeDecay;
    float ShakeIntensity;

    public int NumTargets { get { return _targets == null ? 0 : _targets.Count; } }
    public static float MaxZoomIn { get { return _maxZoomIn; } }
    public static float MaxZoomOut { get { return _maxZoomOut; } }
    public static float MaxAspect { get { return _maxAspect; } }
    public static float MinAspect { get { return _minAspect; } }

    public static void SetPanDelegate(PanDelegate function)
    {
        _panDelegate = function;
    }
    /// <summary>
    /// Caches the camera and colour curves and starts in FreeFloat with no momentum.
    /// ClampCameraTargetPos reads the cached camera, so this must run before SetExtents or
    /// SetToNeutral.
    /// </summary>
    void Start()
    {
        _camera = transform.GetComponent<Camera>();

        CurrentTarget = PanTarget.FreeFloat;

        _momentum = Vector2.zero;

        _targets = new List<GameObject>();

        _panDirection = PanDirection.Right;

        _curves = GetComponent<ColorCorrectionCurves>();
    }
    public void ClearTargets()
    {
        _targets.Clear();
    }
    public void SetPlayerBomber(GameObject b)
    {
        _playerBomber = b;
    }
    /// <summary>
    /// Keeps the whole view inside the level, using _targetOrtho rather than the camera's current
    /// size.
    /// </summary>
    public Vector3 ClampCameraTargetPos(Vector3 pos)
    {
        // Only a lower bound applies, since the upper bound is pos.y itself. This keeps the bottom
        // edge at or above _yMin: with _yMin 0 and _targetOrtho 8.9, y rises to at least 8.9.
        pos.y = Mathf.Clamp(pos.y, _yMin + _targetOrtho, pos.y);
        
        // With ortho 8.9 and aspect 1.78 the half-width is about 15.8, so x stays between _xMin +
        // 15.8 and _xMax - 15.8.
        float halfWidth = _targetOrtho * _camera.aspect;
        // If the level is narrower than the view, _xMin + halfWidth exceeds _xMax - halfWidth and
        // the clamp result is not centred, so extents should be wider than one screen.
        pos.x = Mathf.Clamp(pos.x, _xMin + halfWidth, _xMax - halfWidth);

        return pos;
    }
    /// <summary>
    /// Sets the level bounds and snaps the camera up so its bottom sits on the new _yMin. y is
    /// computed from the size the camera has before that size is set to _maxZoomIn.
    /// </summary>
    public void SetExtents(float xMin, float xMax, float yMin)
    {
        _xMin = xMin;
        _xMax = xMax;
        _yMin = yMin;

        Vector3 pos = transform.GetComponent<Camera>().transform.position;
        pos.y = (_yMin + transform.GetComponent<Camera>().orthographicSize);
        transform.GetComponent<Camera>().orthographicSize = _maxZoomIn;
        transform.GetComponent<Camera>().transform.position = ClampCameraTargetPos(pos);
    }
    public float MinX { get { return _xMin; } }
    public float MaxX { get { return _xMax; } }
    /// <summary>
    /// Places the camera at the right extent at size 8.9 and enters Overview with full saturation.
    /// _panDirection stays Right while the camera is already at that end, so the first Overview
    /// frame finds it within 0.1 units and turns the pan left.
    /// </summary>
    public void SetToNeutral()
    {
        _targetOrtho = _neutralOrtho;
        transform.GetComponent<Camera>().orthographicSize = _targetOrtho;
        Vector3 pos = transform.GetComponent<Camera>().transform.position;
        pos.x = _xMax;
        pos.y = (_yMin + transform.GetComponent<Camera>().orthographicSize);
        pos = ClampCameraTargetPos(pos);
        transform.GetComponent<Camera>().transform.position = pos;
        _panDirection = PanDirection.Right;
        // Zeroing velocity stops leftover tracking speed from carrying into the Overview pan.
        velocity = Vector3.zero;

        CurrentTarget = PanTarget.Overview;
        _desaturating = false;
        _curves.saturation = 1.0f;
    }
    void Update()
    {
        if (InputManager.GetInstance() != null)
        {
            _dragDelta = InputManager.GetInstance().DragDelta;
        }
    }
    void LateUpdate()
    {
        // A zero deltaTime, as under timeScale 0, skips the whole frame, which also keeps the
        // desaturation step from dividing by a zero timeScale.
        if (Time.deltaTime <= 0)
        {
            return;
        }

        Vector3 finalPos = _camera.transform.position;

        // Overview targeting - happens at the beginning of the game
        if (CurrentTarget == PanTarget.Overview)
        {
            // Any touch ends the overview and hands control to FreeFloat.
            if (InputManager.GetInstance() != null && InputManager.GetInstance().Touching)
            {
                CurrentTarget = PanTarget.FreeFloat;

                velocity = Vector3.zero;
            }
            else
            {
                if (_panDelegate != null)
                {
                    _panDelegate(false);
                }

                _targetOrtho = _neutralOrtho;

                Vector3 target = GetComponent<Camera>().transform.position;

                // The target is the extent in the current direction, clamped so the view edge, not
                // the camera centre, reaches it.
                target.x = (_panDirection == PanDirection.Left ? _xMin : _xMax);
                target.y = _yMin + _targetOrtho;
                
                target = ClampCameraTargetPos(target);

                // Coming within 0.1 units of the current end reverses direction, so the pan
                // shuttles between the two ends.
                if (_panDirection == PanDirection.Left)
                {
                    if (Mathf.Abs(_camera.transform.position.x - target.x) < camSmoothTimeUltra)
                    {
                        _panDirection = PanDirection.Right;
                    }

                    
                }
                else
                {
                    if (Mathf.Abs(_camera.transform.position.x - target.x) < camSmoothTimeUltra)
                    {
                        _panDirection = PanDirection.Left;
                    }
                }

                // Eases the size toward 8.9 over about a second. Writing the damped value back
                // into _targetOrtho keeps the clamp in step with the camera's real size.
                _targetOrtho = Mathf.SmoothDamp(GetComponent<Camera>().orthographicSize, _targetOrtho, ref zoomVelocity, _zoomInTime);
                _camera.orthographicSize = _targetOrtho;

                // Both axes are damped over 1.5 s with a 4.5 units/s speed cap, so a long pan
                // moves at a steady speed.
                finalPos.x = Mathf.SmoothDamp(_camera.transform.position.x, target.x, ref velocity.x, camSmoothTimeOverview, 4.5f);
                finalPos.y = Mathf.SmoothDamp(_camera.transform.position.y, target.y, ref velocity.y, camSmoothTimeOverview, 4.5f);
            }
        }

        if (CurrentTarget == PanTarget.FreeFloat)
        {
            if (InputManager.GetInstance() != null && InputManager.GetInstance().Touching)
            {
                // Converting both the current and previous touch points through the camera turns
                // the pixel drag into world units, so the scene tracks the finger at any zoom.
                Vector2 mousePos = InputManager.GetInstance().mousePosition;
                Vector2 lastMousePos = mousePos - _dragDelta;

                Vector2 worldPos = GetComponent<Camera>().ScreenToWorldPoint(mousePos);
                Vector2 worldLastPos = GetComponent<Camera>().ScreenToWorldPoint(lastMousePos);

                _momentum = worldPos - worldLastPos;
                _momentum.y = 0.0f; // Freefloat mode only drags on the x axis

                // Subtracting moves the camera against the drag, which makes the scene follow the
                // finger.
                finalPos -= (Vector3)_momentum;

                if (_panDelegate != null)
                {
                    _panDelegate(true);
                }
            }
            else
            {
                // After release the last drag step keeps being applied, shrinking by _drag each
                // frame.
                finalPos -= (Vector3)_momentum;
                _momentum *= _drag;

                if (_panDelegate != null)
                {
                    _panDelegate(false);
                }
            }
        }

        if (CurrentTarget == PanTarget.Bomber)
        {
            // TrackInterestingTargets also sets the zoom and may switch the mode to Overview.
            finalPos = TrackInterestingTargets();
        }

        // While a shake runs, it replaces whatever position the mode computed this frame.
        if (ShakeIntensity > 0)
        {
            // Shake offsets from the position saved when it began, not the current one, so
            // repeated frames do not drift; the clamp below still keeps it inside the level.
            finalPos = PreShakePosition + Random.insideUnitSphere * ShakeIntensity;
            // Each quaternion component is jittered around the saved rotation; the saved rotation
            // is restored once the intensity reaches zero.
            transform.rotation = new Quaternion(
                                                PreShakeRotation.x + Random.Range(-ShakeIntensity, ShakeIntensity),
                                                PreShakeRotation.y + Random.Range(-ShakeIntensity, ShakeIntensity),
                                                PreShakeRotation.z + Random.Range(-ShakeIntensity, ShakeIntensity),
                                                PreShakeRotation.w + Random.Range(-ShakeIntensity, ShakeIntensity));
            ShakeIntensity -= ShakeDecay;
            if (ShakeIntensity <= 0)
            {
                transform.rotation = PreShakeRotation;
            }
        }

        // Every mode ends in the same clamp, so drag, momentum and shake cannot push the view
        // outside the extents.
        _camera.transform.position = ClampCameraTargetPos(finalPos);

        if (_desaturating)
        {
            // Dividing by timeScale makes the fade run at 1 per real second even in slow motion,
            // so it goes from full colour to none in one second.
            _curves.saturation = Mathf.Clamp(_curves.saturation - _desaturateSpeed * Time.deltaTime / Time.timeScale, 0.0f, 1.0f);
        }
    }
    /// <summary>
    /// Rebuilds the target list, derives a zoom that fits all targets with a border, writes that
    /// size to the camera and returns a smoothed position.
    /// </summary>
    Vector3 TrackInterestingTargets()
    {
        Vector3 targetPos = _camera.transform.position;

        if (_playerBomber == null)
        {
            return targetPos;
        }

        _targets.Clear();

        // The bomber is framed only while it is inside the extents, still has ammo and has not
        // dropped a bomb.
        if (TargetIsInBounds(_playerBomber) && !GameLogic.GetInstance().OutOfAmmo() && !GameLogic.GetInstance().BombDropped)
        {
            _targets.Add(_playerBomber);
        }


        if (GameLogic.GetInstance().BombDropped)
        {
            // After a drop, every destructible that is still moving (per IsInteresting) and in
            // bounds becomes a target. The scene is searched every frame.
            DestructibleBase[] destructibles = FindObjectsOfType<DestructibleBase>();
            for (int i = 0; i < destructibles.Length; i++)
            {
                if (destructibles[i].IsInteresting() && TargetIsInBounds(destructibles[i].gameObject))
                {
                    _targets.Add(destructibles[i].gameObject);
                }
            }
        }

        // With no targets the camera holds still for up to 1 s after the last frame that had any,
        // then resets its velocities and falls back to Overview.
        if (_targets.Count == 0)
        {
            if (Time.time > _lastInterestingTime + _noInterestingLimit)
            {
                zoomVelocity = 0.0f;
                velocity = Vector3.zero;

                CurrentTarget = PanTarget.Overview;
                return targetPos;
            }
        }
        else
        {
            _lastInterestingTime = (Time.time);
        }

        Vector3 bomberPos = Vector3.zero;

        if (_targets.Count > 0)
        {
            // The first target's own position seeds the bounds. The other targets use their 0.25 s
            // lookahead points and are skipped if null or outside the extents.
            bomberPos = _targets[0].transform.position;
            targetPos = ExtrapolatePosition(_targets[0], _lookaheadSeconds);
            targetPos = GetGameCameraTargetPos(bomberPos);
        }
        else
        {
            return targetPos;
        }

        targetMinX = bomberPos.x;
        targetMaxX = bomberPos.x;
        // minY is fixed at the level bottom, so the framing only grows upward to the highest
        // target.
        float minY = _yMin;
        float maxY = bomberPos.y;

        for (int i = 1; i < _targets.Count; i++)
        {
            if (_targets[i] == null)
            {
                continue;
            }

            Vector3 p = ExtrapolatePosition(_targets[i], _lookaheadSeconds);

            if (p.x < _xMin || p.x > _xMax)
            {
                continue;
            }

            if (p.x < targetMinX)
            {
                targetMinX = p.x;
            }
            if (p.x > targetMaxX)
            {
                targetMaxX = p.x;
            }
            if (p.y > maxY)
            {
                maxY = p.y;
            }
        }

        targetMaxX += _borderWidth;
        targetMinX -= _borderWidth;
        maxY += _borderWidth;

        // Both spans become half-heights. Targets from x 10 to 20 span 8 to 22 with the border,
        // giving 14 / 1.78 / 2 ≈ 3.9. A top at y 10 over _yMin 0 gives (12 - 0) / 2 = 6. The
        // larger value, 6, is used unless it exceeds the size that shows the whole level width.
        float height = (maxY - minY) * 0.5f;
        float width = (targetMaxX - targetMinX) / GetComponent<Camera>().aspect * 0.5f;
        float max = (_xMax - _xMin) / _camera.aspect * 0.5f;

        _targetOrtho = Mathf.Min(max, Mathf.Max(height, width));

        // Zooming out uses the 0.03 s time and zooming in the 1 s time. Zoom velocity pointing the
        // other way is zeroed first, so a reversal starts from rest.
        if (_targetOrtho > GetComponent<Camera>().orthographicSize)
        {
            if (zoomVelocity < 0.0f)
            {
                zoomVelocity = 0.0f;
            }
            _targetOrtho = Mathf.SmoothDamp(GetComponent<Camera>().orthographicSize, _targetOrtho, ref zoomVelocity, _zoomOutTime);
        }
        else
        {
            if (zoomVelocity > 0.0f)
            {
                zoomVelocity = 0.0f;
            }
            _targetOrtho = Mathf.SmoothDamp(GetComponent<Camera>().orthographicSize, _targetOrtho, ref zoomVelocity, _zoomInTime);
        }

        // The clamp runs after damping, so the size stays within 4.8 to 13 however wide or tall
        // the targets are.
        _targetOrtho = Mathf.Clamp(_targetOrtho, _maxZoomIn, _maxZoomOut);

        GetComponent<Camera>().orthographicSize = _targetOrtho;

        // Centres the padded span horizontally and sets y so the view's bottom edge sits on _yMin.
        targetPos.y = minY + _targetOrtho;
        targetPos.x = targetMinX + (targetMaxX - targetMinX) * 0.5f;

        // Outside Attacking, x follows with the 0.35 s time; y always uses 0.01 s, so vertical
        // framing is nearly instant.
        if (GameLogic.GetInstance().currentState != GameLogic.State.Attacking)
        {
            targetPos.x = Mathf.SmoothDamp(_camera.transform.position.x, targetPos.x, ref velocity.x, camSmoothTimeMed);
            targetPos.y = Mathf.SmoothDamp(_camera.transform.position.y, targetPos.y, ref velocity.y, camSmoothTimeY);
        }
        else
        {
			// if the camera will zoom in why not slow the pullback?
			if(_camera.transform.position.x > targetPos.x)
			if (_playerBomber.transform.position.x < _xMax) {
				// Reached only when the camera is right of the target and the bomber is still left
				// of _xMax; the pullback then uses the slower 0.5 s time.
				targetPos.x = Mathf.SmoothDamp(_camera.transform.position.x, targetPos.x, ref velocity.x, camSmoothTimeSlow);
				targetPos.y = Mathf.SmoothDamp(_camera.transform.position.y, targetPos.y, ref velocity.y, camSmoothTimeY);
				return targetPos;
			}
			// Every other Attacking case follows with the fast 0.2 s time.
			targetPos.x = Mathf.SmoothDamp(_camera.transform.position.x, targetPos.x, ref velocity.x, camSmoothTimeFast);
			targetPos.y = Mathf.SmoothDamp(_camera.transform.position.y, targetPos.y, ref velocity.y, camSmoothTimeY);
        }

        return targetPos;
    }

    /// <summary>
    /// Draws an editor overlay: the current view rectangle, vertical lines at the padded target
    /// span from y 0 to 20, yellow spheres at each target's focus point and green ones at its
    /// lookahead point.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (_camera == null)
        {
            return;
        }

        Gizmos.color = Color.yellow;

        float left = _camera.transform.position.x - _camera.orthographicSize * _camera.aspect;
        float right = _camera.transform.position.x + _camera.orthographicSize * _camera.aspect;
        float top = _camera.transform.position.y + _camera.orthographicSize;
        float bottom = _camera.transform.position.y - _camera.orthographicSize;

        Gizmos.DrawLine(new Vector3(left, bottom, 0.0f), new Vector3(right, bottom, 0.0f));
        Gizmos.DrawLine(new Vector3(left, top, 0.0f), new Vector3(right, top, 0.0f));
        Gizmos.DrawLine(new Vector3(left, top, 0.0f), new Vector3(left, bottom, 0.0f));
        Gizmos.DrawLine(new Vector3(right, top, 0.0f), new Vector3(right, bottom, 0.0f));

        Gizmos.DrawLine(new Vector3(targetMinX, 20.0f, 0.0f), new Vector3(targetMinX, 0.0f, 0.0f));
        Gizmos.DrawLine(new Vector3(targetMaxX, 20.0f, 0.0f), new Vector3(targetMaxX, 0.0f, 0.0f));

        for (int i = 0; i < _targets.Count; i++)
        {
            if (_targets[i] == null)
            {
                continue;
            }

            Gizmos.color = Color.yellow;
            if (_targets[i].GetComponent<DestructibleBase>())
            {
                Vector3 poi = _targets[i].GetComponent<DestructibleBase>().PointOfInterest();
                Gizmos.DrawWireSphere(poi, 1.0f);
            }
            else
            {
                Gizmos.DrawWireSphere(_targets[i].transform.position, 1.0f);
            }
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(ExtrapolatePosition(_targets[i], _lookaheadSeconds), 1.5f);
        }
    }
    /// <summary>
    /// Starts from the destructible's focus point when there is one, else from the transform
    /// position, then adds velocity times seconds. A velocity of (4, -2) over 0.25 s moves the
    /// point by (1, -0.5).
    /// </summary>
    public Vector3 ExtrapolatePosition(GameObject target, float seconds)
    {
        Vector3 pos = target.transform.position;

        DestructibleBase poi = target.GetComponent<DestructibleBase>();
        if (poi != null)
        {
            pos = poi.PointOfInterest();
        }

        Rigidbody2D rigid = target.GetComponent<Rigidbody2D>();
        if (rigid != null)
        {
            pos.x += rigid.velocity.x * seconds;
            pos.y += rigid.velocity.y * seconds;
        }

        return pos;
    }
    /// <summary>
    /// Clamps only x, and to the raw extents without the view's half-width; z comes from the camera
    /// so the camera keeps its depth.
    /// </summary>
    public Vector3 GetGameCameraTargetPos(Vector3 targetPos)
    {
        Vector3 newPos = targetPos;

        newPos.x = Mathf.Clamp(targetPos.x, _xMin, _xMax);
        newPos.z = transform.position.z;

        return newPos;
    }
    /// <summary>
    /// Uses the raw transform position with strict bounds, so a target exactly on an extent counts
    /// as out.
    /// </summary>
    bool TargetIsInBounds(GameObject go)
    {
        // Out of bounds if it is outside the horizontal extents
        // or if it is below the bottom
        return (go.transform.position.x > _xMin && go.transform.position.x < _xMax) && (go.transform.position.y > _yMin);
    }
    /// <summary>
    /// A new shake is ignored while one is running, so the saved pose stays the one the shake
    /// returns to.
    /// </summary>
    public void ExecuteCameraShake(float intensity = 0.05f, float decay = 0.0005f)
    {
        if (ShakeIntensity > 0)
        {
            return;
        }

        PreShakePosition = transform.position;
        PreShakeRotation = transform.rotation;
        ShakeIntensity = intensity;
        ShakeDecay = decay;
    }
    /// <summary>
    /// Moves the camera at once and leaves it in FreeFloat; the next LateUpdate clamps the
    /// position.
    /// </summary>
    public void FocusCameraToPosition(Vector3 pos)
    {
        _camera.transform.position = pos;
        CurrentTarget = PanTarget.FreeFloat;
    }
    /// <summary>
    /// Starts the fade in LateUpdate; only SetToNeutral turns it off and restores full colour.
    /// </summary>
    public void AtomicEffect()
    {
        _desaturating = true;
    }
}
