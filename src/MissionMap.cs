/*
 * Builds and runs the mission map. Start spawns a marker for each placeholder, locks each marker
 * from its parent's stars, finds the highest unlocked mission and the last played one, chains left
 * and right navigation in child order and picks the mission to focus. Pinch gestures change
 * mapScale. Update applies a changed scale and counter-scales markers and labels so they keep
 * their on-screen size. Center springs the scroll view to a marker, clamped to the map edges.
 */
using UnityEngine;

public class MissionMap : MonoBehaviour
{
    public UITexture Map;
    public UILabel[] oMissionLabels;
    public MissionPlaceholder lastPlayed;
    public bool isStarted;

    public float maxMapScale = 1.75f;
    public float minMapScale = 1.0f;
    public float mapScale = 1.0f;
    public float scaleMult = 0.5f;
    private float _baseMapScale = 1.0f;

    private MissionPlaceholder highestUnlocked;
    private DigitalRubyShared.ScaleGestureRecognizer scaleGesture;

    private void Start()
    {
        // The child order returned here sets the navigation chain below.
        MissionPlaceholder[] missions = GetComponentsInChildren<MissionPlaceholder>();

        for(int i = 0; i < missions.Length; i++)
        {
            MissionPlaceholder mission = missions[i];
            mission.SpawnMarker();
        }

        // All markers are spawned before any lock is updated, because UpdateLock reads the
        // parent's stars, which are stored when the parent spawns its marker.
        for(int i = 0; i < missions.Length; i++)
        {
            MissionPlaceholder mission = missions[i];
            bool locked = mission.UpdateLock();

            if(!locked)
            {
                if(highestUnlocked == null)
                {
                    highestUnlocked = mission;
                }
                else if(highestUnlocked.MissionIndex1based < mission.MissionIndex1based)
                {
                    highestUnlocked = mission;
                }
            }

            // The marker's scene is matched against the controller's last played level to find
            // where the player left off.
            if(mission.GetComponentInChildren<ButtonMission>().GetMission() == UIController.GetInstance().lastLevelPlayed)
            {
                lastPlayed = mission;
            }
        }

        // A single mission gets no navigation. With three, the middle one links to both neighbours
        // and each end to one.
        if(missions.Length > 1)
        {
            missions[0].marker.SetNavigation(null, missions[1].marker);
            for(int i = 1; i < missions.Length - 1; i++)
            {
                missions[i].marker.SetNavigation(missions[i - 1].marker, missions[i + 1].marker);
            }
            missions[missions.Length - 1].marker.SetNavigation(missions[missions.Length - 2].marker, null);
        }

        // default to the highest unlocked mission
        if(lastPlayed == null) 
        {
            lastPlayed = highestUnlocked;
        }
        // if the highest map marker is 0 stars and it's adjacent to the last played
        // then center on that instead
        else if(highestUnlocked.ParentMission == lastPlayed && highestUnlocked.GetStars() == 0)
        {
            lastPlayed = highestUnlocked;
        }

        // Removed again in OnDestroy.
        InputManager.pinchZoomEvent += OnPinchZoom;

        isStarted = true;
    }

    private void Update()
    {
        // Comparing against the last applied scale means the work runs only on a frame after
        // mapScale changed.
        if(mapScale != _baseMapScale)
        {
            _baseMapScale = mapScale;
            transform.localScale = new Vector3(mapScale, mapScale, mapScale);

            // Markers and labels get the inverse scale. For example, map 1.5 gives 0.667, and 1.5
            // × 0.667 keeps them at their normal size.
            float scaleInv = 1.0f / mapScale;

            MissionPlaceholder[] markers = GetComponentsInChildren<MissionPlaceholder>();
            for(int i = 0; i < markers.Length; i++)
            {
                markers[i].gameObject.transform.localScale = new Vector3(scaleInv, scaleInv, scaleInv);
                // Have to recalculate the transform of the marker lines
                markers[i].marker.SetPath();
            }

            for(int i = 0; i < oMissionLabels.Length; i++)
            {
                oMissionLabels[i].transform.localScale = new Vector3(scaleInv, scaleInv, scaleInv);
            }

            // Scaling changes the content size, so bounds are recomputed and the content is pulled
            // back inside them.
            UIDragScrollView sv = GetComponentInChildren<UIDragScrollView>();
            if(sv != null)
            {
                UIScrollView scroll = sv.scrollView;
                scroll.InvalidateBounds();
                scroll.RestrictWithinBounds(true);
            }
        }
    }

    /// <summary>
    /// Reached by the Center message a marker sends when hovered under controller input. The spring
    /// moves the scroll panel to the clamped target.
    /// </summary>
    public void Center(GameObject source)
    {
        UIDragScrollView sv = GetComponentInChildren<UIDragScrollView>();
        if(sv != null)
        {
            UIScrollView scrollview = sv.scrollView;
            if(scrollview != null)
            {
                Vector3 targetPos = GetTargetPosition(scrollview, source);
                SpringPanel sp = SpringPanel.Begin(scrollview.gameObject, targetPos, 8.0f);
                if(sp == null)
                {
                    Debug.LogError("Cannot create the SpringPanel");
                }
                sp.onFinished = onSpringFinished;
            }
        }
    }

    /// <summary>
    /// The source position is taken into the scroll view's space and clamped so the panel stays
    /// over the map. A 2000-wide map at scale 1 in a 1000-wide panel allows x from -500 to 500, so
    /// a marker at x 800 gives 500 and the panel moves to -500. A null source falls back to the
    /// highest unlocked mission.
    /// </summary>
    private Vector3 GetTargetPosition(UIScrollView scroll, GameObject source)
    {
        GameObject parent = source;
        if(parent == null) parent = highestUnlocked.gameObject;

        Vector3 targetPos = 
            scroll.transform.worldToLocalMatrix.MultiplyPoint3x4(parent.transform.position);

        float x_max = Map.width * mapScale;
        float y_max = Map.height * mapScale;
        float panelW = scroll.panel.width;
        float panelH = scroll.panel.height;

        // Get limits for scroll view
        float map_x = (x_max/2) - (panelW/2);
        float map_y = (y_max/2) - (panelH/2);

        Vector3 target = targetPos;
        target.x = Mathf.Clamp(targetPos.x, -map_x, map_x);
        target.y = Mathf.Clamp(targetPos.y, -map_y, map_y);

        // This is the new position
        return -target;
    }

    private void onSpringFinished()
    {
    }

    private void OnPinchZoom(DigitalRubyShared.ScaleGestureRecognizer gesture,
        System.Collections.Generic.ICollection<DigitalRubyShared.GestureTouch> touches)
    {
        // The multiplier's offset from 1 is damped by scaleMult, and the result is clamped. With
        // the default 0.5, a multiplier of 1.2 multiplies mapScale by 1.1.
        if(gesture.State == DigitalRubyShared.GestureRecognizerState.Executing &&
            gesture.ScaleMultiplier != 1.0f)
        {
            float distance = (gesture.ScaleMultiplier-1);
            mapScale *= 1.0f + (distance * scaleMult);
            mapScale = Mathf.Clamp(mapScale, minMapScale, maxMapScale);
        }
    }

    /// <summary>
    /// Markers are destroyed and the pinch handler removed, so the static event stops calling this
    /// destroyed map.
    /// </summary>
    private void OnDestroy()
    {
        MissionPlaceholder[] markers = GetComponentsInChildren<MissionPlaceholder>();
        for(int i = 0; i < markers.Length; i++)
        {
            markers[i].KillMarker();
        }

        InputManager.pinchZoomEvent -= OnPinchZoom;
    }
}
