// Stand-in for the TORVONO plug-in's FlurryAnalytics (its bridge to the Flurry analytics SDK).
// There is no network here: it keeps the app version, the session and every logged event, and
// prints them with Debug.Log while its debug logging is on.
using System.Collections.Generic;
using UnityEngine;

namespace TORVONO
{
	public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
	{
		private class LoggedEvent
		{
			public string Name;
			public Dictionary<string, string> Parameters;
			public float Time;
		}

		private string _appVersion = string.Empty;
		private bool _debugLog;
		private bool _sessionStarted;
		private string _iosApiKey;
		private string _androidApiKey;
		private bool _sendErrorReports;
		private float _sessionStartTime;
		private readonly List<LoggedEvent> _events = new List<LoggedEvent>();

		public void SetAppVersion(string version)
		{
			_appVersion = version;
			Log("app version " + _appVersion);
		}

		public void SetDebugLogEnabled(bool enabled)
		{
			_debugLog = enabled;
		}

		/// <summary>Starts the session once; a second call while it runs changes nothing.</summary>
		public void StartSession(string iosApiKey, string androidApiKey, bool sendErrorReports)
		{
			if (_sessionStarted)
			{
				Log("session already started");
				return;
			}
			_sessionStarted = true;
			_iosApiKey = iosApiKey;
			_androidApiKey = androidApiKey;
			_sendErrorReports = sendErrorReports;
			_sessionStartTime = UnityEngine.Time.realtimeSinceStartup;
			Log("session started (version " + _appVersion + ", iOS key " + _iosApiKey + ", Android key " + _androidApiKey
				+ ", error reports " + _sendErrorReports + ")");
		}

		public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
		{
			LoggedEvent logged = new LoggedEvent();
			logged.Name = eventName;
			logged.Parameters = (parameters != null) ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
			logged.Time = UnityEngine.Time.realtimeSinceStartup - _sessionStartTime;
			_events.Add(logged);

			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in logged.Parameters)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
			Log("event " + _events.Count + " '" + logged.Name + "' at " + logged.Time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s"
				+ (_sessionStarted ? string.Empty : " (before the session)") + ": " + string.Join(", ", pairs.ToArray()));
		}

		private void Log(string message)
		{
			if (_debugLog)
			{
				Debug.Log("Flurry: " + message);
			}
		}
	}
}
