// Stand-in for Prime31's Google Play Game Services plug-in: GPGManager, which raises the service's
// answers as events. Here the service is never signed in, so only authenticationFailedEvent is
// ever raised.
using System;

namespace Prime31
{
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;

		internal static void OnAuthenticationFailed(string error)
		{
			Action<string> handler = authenticationFailedEvent;
			if (handler != null)
			{
				handler(error);
			}
		}
	}
}
