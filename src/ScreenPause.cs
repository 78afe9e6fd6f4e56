using UnityEngine;

/// <summary>
/// The pause screen over a level: resume, the options, the missions map or a replay.
/// </summary>
public class ScreenPause : ScreenBase
{
	private void ActionResume()
	{
		// Controller focus goes back to a HUD button, as when the HUD itself resumes.
		UIController.GetInstance().HUD.OnResume();
		MoveBackward();
	}

	private void ActionOptions()
	{
		MoveForward("options");
	}

	private void ActionLevels()
	{
		MoveForward("level");
	}

	private void ActionReplay()
	{
		MoveForward("replay");
	}

	public override void ActionBack()
	{
		ActionResume();
	}
}
