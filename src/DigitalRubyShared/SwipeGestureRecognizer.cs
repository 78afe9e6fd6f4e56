/*
 * Declares the callback type that is passed a gesture and its touches, plus the swipe directions a
 * recognizer can match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DigitalRubyShared
{
	public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

	public enum SwipeGestureRecognizerDirection
	{
		Left,
		Right,
		Down,
		Up,
		Any
	}
}
