// Stand-in for the Fingers plug-in's (DigitalRubyShared) FingersScript: the component that owns the
// gesture recognizers and, each frame, feeds them the touches of UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
	public class FingersScript : MonoBehaviour
	{
		private readonly List<GestureRecognizer> _gestures = new List<GestureRecognizer>();

		/// <summary>Adds a recognizer to be fed the touches from the next frame on; adding one twice adds it once.</summary>
		public void AddGesture(GestureRecognizer gesture)
		{
			if (gesture != null && !_gestures.Contains(gesture))
			{
				_gestures.Add(gesture);
			}
		}

		private void Update()
		{
			Touch[] frameTouches = Input.touches;
			List<GestureTouch> touches = new List<GestureTouch>(frameTouches.Length);
			for (int i = 0; i < frameTouches.Length; i++)
			{
				Touch t = frameTouches[i];
				touches.Add(new GestureTouch(t.fingerId, t.position.x, t.position.y, t.phase));
			}

			for (int i = 0; i < _gestures.Count; i++)
			{
				_gestures[i].ProcessTouches(touches);
			}
		}
	}
}
