// Stand-in for the Fingers plug-in's (DigitalRubyShared) ScaleGestureRecognizer: the two-finger
// pinch. Began when a second finger goes down, Executing each frame either finger moves
// (ScaleMultiplier: the fingers' distance now over their distance the frame before), Ended when
// either finger lifts.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
	public class ScaleGestureRecognizer : GestureRecognizer
	{
		private const int _noFinger = int.MinValue;

		private float _scaleMultiplier = 1.0f;
		private int _firstId = _noFinger;
		private int _secondId = _noFinger;
		private float _previousDistance;

		/// <summary>The pinch change of the last update: above 1 spreading, below 1 closing, 1 at rest.</summary>
		public float ScaleMultiplier
		{
			get { return _scaleMultiplier; }
		}

		protected override void TouchesChanged(IList<GestureTouch> touches)
		{
			if (_firstId == _noFinger)
			{
				TryBegin(touches);
				return;
			}

			GestureTouch first = Find(touches, _firstId);
			GestureTouch second = Find(touches, _secondId);
			GestureTouch[] pair = { first, second };
			if (first == null || second == null || IsLifted(first) || IsLifted(second))
			{
				_scaleMultiplier = 1.0f;
				_firstId = _noFinger;
				_secondId = _noFinger;
				SetState(GestureRecognizerState.Ended, Present(pair));
				ResetState();
				return;
			}

			if (first.TouchPhase == TouchPhase.Moved || second.TouchPhase == TouchPhase.Moved)
			{
				float distance = Distance(first, second);
				_scaleMultiplier = (_previousDistance > Mathf.Epsilon) ? distance / _previousDistance : 1.0f;
				_previousDistance = distance;
				SetState(GestureRecognizerState.Executing, pair);
			}
		}

		private void TryBegin(IList<GestureTouch> touches)
		{
			GestureTouch first = null;
			for (int i = 0; i < touches.Count; i++)
			{
				if (IsLifted(touches[i]))
				{
					continue;
				}
				if (first == null)
				{
					first = touches[i];
				}
				else
				{
					_firstId = first.Id;
					_secondId = touches[i].Id;
					_previousDistance = Distance(first, touches[i]);
					_scaleMultiplier = 1.0f;
					SetState(GestureRecognizerState.Began, new GestureTouch[] { first, touches[i] });
					return;
				}
			}
		}

		private static GestureTouch Find(IList<GestureTouch> touches, int id)
		{
			for (int i = 0; i < touches.Count; i++)
			{
				if (touches[i].Id == id)
				{
					return touches[i];
				}
			}
			return null;
		}

		private static List<GestureTouch> Present(GestureTouch[] pair)
		{
			List<GestureTouch> present = new List<GestureTouch>();
			for (int i = 0; i < pair.Length; i++)
			{
				if (pair[i] != null)
				{
					present.Add(pair[i]);
				}
			}
			return present;
		}

		private static bool IsLifted(GestureTouch touch)
		{
			return touch.TouchPhase == TouchPhase.Ended || touch.TouchPhase == TouchPhase.Canceled;
		}

		private static float Distance(GestureTouch a, GestureTouch b)
		{
			float dx = a.X - b.X;
			float dy = a.Y - b.Y;
			return Mathf.Sqrt(dx * dx + dy * dy);
		}
	}
}
