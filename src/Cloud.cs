/*
 * Tints this sprite with the cloud colour of the current area's faction, using area id "01" when
 * no UIController exists.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	void Start()
	{
        string mapId = "01";

        if (UIController.GetInstance() != null)
        {
            mapId = UIController.GetInstance().GetAreaId();
        }

        Faction.Type faction = Faction.GetFactionFromId(mapId);

        Color c = Faction.GetCloudTint(faction);
        GetComponent<SpriteRenderer>().color = c;
	}
}
