using UnityEngine;

/// <summary>
/// The game's side of Google Play Games: signing in, and reporting achievement progress while
/// signed in. The answer to a sign-in arrives through Prime31.GPGManager's events.
/// </summary>
public static class AchievementsAndLeaderboards
{
	//-------------------------------------------------------------------
	/// <summary>
	/// Asks Play Games to sign the player in, unless already signed in. A silent attempt only
	/// logs its start quietly; either way the answer comes through GPGManager.
	/// </summary>
	public static void SignIn(bool silent)
	{
		if (Prime31.PlayGameServices.isSignedIn())
		{
			return;
		}
		if (!silent)
		{
			Debug.Log("Signing in to Play Games");
		}
		Prime31.PlayGameServices.authenticate();
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// Reports an achievement's progress in percent (100 unlocks it). Progress made while signed
	/// out is not kept.
	/// </summary>
	public static void RefreshAchievement(string id, int percent)
	{
		if (!Prime31.PlayGameServices.isSignedIn())
		{
			return;
		}
		Prime31.PlayGameServices.reportAchievementProgress(id, Mathf.Clamp(percent, 0, 100));
	}
}
