// Stand-in for the Fingers plug-in's (DigitalRubyShared) GestureRecognizer: the base of the
// recognizers. FingersScript hands it the frame's touches; the recognizer moves through its
// GestureRecognizerState and raises Updated (GestureRecognizerUpdated, in src/) on each change.
using System.Collections.Generic;

namespace DigitalRubyShared
{
	public abstract class GestureRecognizer
	{
		private GestureRecognizerState _state = GestureRecognizerState.Possible;

		public GestureRecognizerState State
		{
			get { return _state; }
		}

		/// <summary>Raised with the recognizer and the touches it follows each time its state is set.</summary>
		public event GestureRecognizerUpdated Updated;

		/// <summary>Called by FingersScript once a frame with every touch of that frame (none when no finger is down).</summary>
		internal void ProcessTouches(IList<GestureTouch> touches)
		{
			TouchesChanged(touches);
		}

		protected abstract void TouchesChanged(IList<GestureTouch> touches);

		/// <summary>Sets the state and tells the listeners, passing the touches the gesture follows.</summary>
		protected void SetState(GestureRecognizerState state, ICollection<GestureTouch> touches)
		{
			_state = state;
			GestureRecognizerUpdated handler = Updated;
			if (handler != null)
			{
				handler(this, touches);
			}
		}

		/// <summary>Back to waiting for a new gesture, without telling the listeners.</summary>
		protected void ResetState()
		{
			_state = GestureRecognizerState.Possible;
		}
	}
}
