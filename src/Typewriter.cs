using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Types a text into the label beside it a few characters at a time, then executes onFinished
/// once. It runs in real time, so it keeps typing while the game is paused.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class Typewriter : MonoBehaviour
{
	public float charsPerSecond = 20f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private UILabel _label;
	private string _text = "";
	private float _startTime;
	private int _shown;
	private bool _typing = false;

	/// <summary>
	/// Clears the label and starts typing text into it from the first character.
	/// </summary>
	public void ResetToBeginning(string text)
	{
		_label = GetComponent<UILabel>();
		_text = text;
		_startTime = RealTime.time;
		_shown = 0;
		_label.text = "";
		_typing = true;
	}

	void Update()
	{
		if (!_typing)
		{
			return;
		}

		// A speed of zero or less shows the whole text at once.
		int count = _text.Length;
		if (charsPerSecond > 0f)
		{
			count = Mathf.Min(_text.Length, Mathf.FloorToInt((RealTime.time - _startTime) * charsPerSecond));
		}

		if (count != _shown)
		{
			_shown = count;
			_label.text = _text.Substring(0, _shown);
		}

		if (_shown >= _text.Length)
		{
			// Cleared first, so a callback that starts a new text is not cut short.
			_typing = false;
			EventDelegate.Execute(onFinished);
		}
	}
}
