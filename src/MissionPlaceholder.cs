/*
 * Stands in the map for one mission. SpawnMarker hides this object's label, adds a marker button
 * from a Resources prefab as a child and gives it a label, the scene, the saved stars and the
 * parent, then hides its pulse. UpdateLock locks the marker until the parent has at least one
 * star, and a mission without a parent is never locked there. KillMarker destroys the marker.
 */
using UnityEngine;

public class MissionPlaceholder : MonoBehaviour
{
    public int                  MissionIndex1based;
    public string               MissionScene;
    public MissionPlaceholder   ParentMission;
    public ButtonMission        marker;

    private int stars;

	public void SpawnMarker()
    {
        // Disable the placeholder
        UILabel l = GetComponent<UILabel>();
        if(l != null)
        {
            l.enabled = false;
        }
        else
        {
            Debug.LogError("Mission placeholder is missing its placeholder UILabel?");
        }

        // The prefab is loaded from Resources on every spawn.
        GameObject prefab = Resources.Load("UI/Prefabs/MissionMarker") as GameObject;
        GameObject newChild = NGUITools.AddChild(gameObject, prefab);
        if(newChild != null)
        {
            marker = newChild.GetComponent<ButtonMission>();
            if(marker != null)
            {
                // An index of zero or less marks the base, which shows a localized name instead of
                // a number.
                if(MissionIndex1based > 0)
                {
                    marker.SetLabel(MissionIndex1based.ToString());
                }
                else
                {
                    marker.SetLabel(Localization.Get("STR_BASE"));
                }
                marker.SetMission(MissionScene);

                // Stars are kept here as well, because child missions read them through GetStars
                // in their UpdateLock.
                stars = ProgressManager.GetStars(MissionScene);
                marker.SetStars(stars);

                if(ParentMission != null)
                {
                    marker.SetParentMission(ParentMission);
                }
            }
            else
            {
                Debug.LogError("Mission marker added is missing the ButtonMission script");
            }
        }
        else
        {
            Debug.LogError("Unable to add the mission marker");
            // If no child could be added, the whole placeholder is disabled.
            gameObject.SetActive(false);
        }

        // Only a created marker has a pulse to turn off.
        if(marker != null)
        {
            DeactivatePulse();
        }
	}

    public void KillMarker()
    {
        if(marker != null)
        {
            Destroy(marker.gameObject);
            marker = null;
        }
    }

    public int GetStars()
    {
        return stars;
    }

    // Called by the parent to lock/unlock this mission
    public bool UpdateLock()
    {
        // Starts as locked, so a missing marker reports locked.
        bool locked = true;

        if(marker != null)
        {
            if(ParentMission != null)
            {
                int parentStars = ParentMission.GetStars();
                // A parent with 0 stars keeps this mission locked, while 1 to 3 stars unlock it.
                locked = parentStars < 1;
            }
            else
            {
                locked = false;
            }

            marker.SetLocked(locked);
        }
        else
        {
            Debug.LogError("Trying to call UpdateLock without a map marker");
        }

        return locked;
    }

    public void ActivatePulse()
    {
        // Uses the marker set by SpawnMarker, so it needs a spawned marker.
        marker.Pulse.gameObject.SetActive(true);
    }

    public void DeactivatePulse()
    {
        marker.Pulse.gameObject.SetActive(false);
    }
}
