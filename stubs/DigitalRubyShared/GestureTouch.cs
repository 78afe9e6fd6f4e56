// Stand-in for the Fingers plug-in's (DigitalRubyShared) GestureTouch: one finger on the screen as
// the gesture recognizers see it, made by FingersScript from a UnityEngine.Touch each frame.
using UnityEngine;

namespace DigitalRubyShared
{
	public class GestureTouch
	{
		public GestureTouch(int id, float x, float y, TouchPhase phase)
		{
			Id = id;
			X = x;
			Y = y;
			TouchPhase = phase;
		}

		/// <summary>The finger id, the same for one finger from the frame it goes down until it lifts.</summary>
		public int Id { get; private set; }

		/// <summary>Screen position in pixels.</summary>
		public float X { get; private set; }
		public float Y { get; private set; }

		public TouchPhase TouchPhase { get; private set; }
	}
}
