using UnityEngine;

namespace DigitalRubyShared
{
	public enum GestureRecognizerState
	{
		Possible,		// the recognizer has not yet received any touch input
		Began,			// the recognizer is being notified that input has started
		Executing,		// continuous gesture has begun, is ongoing
		Ended,			// gesture finished normally
		EndPending,
		Failed			// gesture failed, maybe touch input was wrong for gesture type
	}
}
