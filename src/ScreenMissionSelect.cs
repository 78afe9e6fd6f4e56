/*
 * Shows the mission map and starts the chosen mission. Start adds the map prefab to the scroll
 * view and may show a rating prompt; LateUpdate then waits until no prompt is showing and the map
 * has started before hovering and centering the last played marker once. Picking a mission
 * disables input, stores its name and label, and fades to black, and the fade's callback moves
 * forward to the screen named by the mission.
 */
using UnityEngine;

public class ScreenMissionSelect : ScreenBase
{
	public UIScrollView ScrollView;
	
	/// <summary>
	/// Set once the map has been focused, so LateUpdate stops repeating it.
	/// </summary>
	bool initialized = false;
	
	private string nextMission = string.Empty;
	
	protected override void Start()
	{		
		initialized = false;
		
		GameObject prefab;
		prefab = Resources.Load("UI/Prefabs/Map01") as GameObject;
		NGUITools.AddChild(ScrollView.gameObject, prefab);

		if(RateThisAppManager.ShouldShowPrompt())
		{
			RateThisAppManager.ShowPrompt();
		}
		
		base.Start();
	}
	
	private void LateUpdate()
	{ 
		// The RateThisApp prompt might have messed this up...
		if (!RateThisAppManager.Showing() && !initialized)
		{
			// Get a reference to the maps
			MissionMap missionMap = ScrollView.GetComponentInChildren<MissionMap>();
			if(missionMap.isStarted)
			{
				if(missionMap.lastPlayed == null)
				{
					Debug.LogError("LastPlayed is null");
				}
				
				UICamera.hoveredObject = missionMap.lastPlayed.marker.gameObject;
				missionMap.Center(missionMap.lastPlayed.marker.gameObject);
				initialized = true;
			}
		}
	}
	
	private void ActionMission(GameObject source)
	{
		ButtonMission buttonMission = source.GetComponent<ButtonMission>();
		if(buttonMission != null)
		{
			SelectMission(buttonMission.GetMission(), buttonMission.GetLabel());
		}
		else
		{
			Debug.LogError("Receiving 'ActionMission' from an object without the 'ButtonMission' script!");
		}
	}
	
	private void SelectMission(string mission, string label)
	{
		// Turn off all inputs
		InputManager.DisableInputs();
		
		// Cache the next mission and do the fade.
		nextMission = mission;
		GameLogic.GetInstance().CurrentLevelLabel = label;
		
		UIController.GetInstance().FadeToBlack(StartLoadingGame, true);
	}
	
	public void StartLoadingGame()
	{
		MoveForward(nextMission);
	}
}
