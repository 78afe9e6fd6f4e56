/*
 * Sends game analytics events to both Unity Analytics and the FlurryAnalytics singleton.
 * StartSession sets the localized version string and debug logging on that singleton, then starts
 * its session. LogEvent sends each event to both services. onBeginLevel and onLevelComplete build
 * fixed parameter sets for the level events that GameLogic reports.
 */
using UnityEngine;
using TORVONO;
using System.Linq;

public class DaldaviaAnalytics {
	#region Statics
	private static bool _debugLog		= false;

	private static string _iosKey =  "YOUR_IOS_FLURRY_API_KEY";
	private static string _androidKey =  "YOUR_ANDROID_FLURRY_API_KEY";
	  
	public static void StartSession()
	{
		TORVONO.SingletonCrossSceneAutoCreate<TORVONO.FlurryAnalytics>.Instance.SetAppVersion(Localization.Get("STR_VERSION"));
		TORVONO.SingletonCrossSceneAutoCreate<TORVONO.FlurryAnalytics>.Instance.SetDebugLogEnabled(_debugLog);
		TORVONO.SingletonCrossSceneAutoCreate<TORVONO.FlurryAnalytics>.Instance.StartSession(_iosKey, _androidKey, true);
	}

	#region analytics events
	/// <summary>
	/// Sends the raw objects to Unity Analytics, then builds a string dictionary for
	/// FlurryAnalytics, where each value goes through ToString and a null value becomes an empty
	/// string. parameters must not be null, since its Keys are read directly.
	/// </summary>
	public static void LogEvent(string eventName, System.Collections.Generic.Dictionary<string, object> parameters)
	{
		UnityEngine.Analytics.Analytics.CustomEvent (eventName, parameters);

		System.Collections.Generic.Dictionary<string, string> paramStrings = new System.Collections.Generic.Dictionary<string, string> ();
		string[] keys = parameters.Keys.ToArray ();

		for (int i = 0; i < keys.Length; i++) {
			paramStrings.Add (keys [i], parameters [keys [i]] == null ? string.Empty : parameters [keys [i]].ToString ());
		}
		TORVONO.SingletonCrossSceneAutoCreate<TORVONO.FlurryAnalytics>.Instance.LogEventWithParameters(eventName, paramStrings);
	}

	public static void onBeginLevel(string area, string level)
	{
		System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
		parameters.Add("Area", area);
		parameters.Add("Level", level);
		LogEvent("Begin Level", parameters);
	}

	public static void onLevelComplete(string area, string level, int score, int bombsLeft)
	{
		System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
		parameters.Add("Area", area);
		parameters.Add("Level", level);
		// Score and bomb count are converted to strings here, so both services receive the same
		// text values.
		parameters.Add("Score", score.ToString());
		parameters.Add("Bombs Left", bombsLeft.ToString());
		LogEvent("Level Complete", parameters);
	}



	#endregion
	
	#endregion
}
