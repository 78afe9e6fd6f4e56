// Stand-in for Prime31's Google Play Game Services plug-in: PlayGameServices, the calls into the
// service. There are no Play Games services here: the player is never signed in, authenticate
// answers with GPGManager.authenticationFailedEvent, and achievement progress is not sent.
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		private const string _noService = "Google Play Game Services are not available on this device";

		private static GPGToastPlacement _welcomeBackToastPlacement = GPGToastPlacement.Top;
		private static int _welcomeBackToastOffset;
		private static GPGToastPlacement _achievementToastPlacement = GPGToastPlacement.Top;
		private static int _achievementToastOffset;

		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset)
		{
			_welcomeBackToastPlacement = placement;
			_welcomeBackToastOffset = offset;
		}

		public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
		{
			_achievementToastPlacement = placement;
			_achievementToastOffset = offset;
		}

		public static bool isSignedIn()
		{
			return false;
		}

		/// <summary>Asks the service to sign the player in; it cannot, so authenticationFailedEvent is raised at once.</summary>
		public static void authenticate()
		{
			GPGManager.OnAuthenticationFailed(_noService);
		}

		/// <summary>Sets an achievement's progress in percent; nobody is signed in, so it is dropped with a warning.</summary>
		public static void reportAchievementProgress(string achievementId, int percent)
		{
			Debug.LogWarning("Play Games: not signed in, progress " + percent + "% of achievement " + achievementId + " not sent");
		}
	}
}
