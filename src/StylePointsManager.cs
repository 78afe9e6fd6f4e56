using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awards the bonus points for stylish play: each style adds its points to the level's score and
/// shows them in a pooled bubble captioned with the style's name.
/// </summary>
public class StylePointsManager : MonoBehaviour
{
	public enum StyleType
	{
		FLIP,
		HANG_TIME,
		JUGGLE,
		COMBO,
		ONE_AND_DONE
	}

	// Points for each style; a count above 1 multiplies them
	public int FlipPoints = 1000;
	public int HangTimePoints = 1000;
	public int JugglePoints = 2000;
	public int ComboPoints = 500;
	public int OneAndDonePoints = 5000;

	const string _bubbleType = "PointsBubble";
	const string _captionPrefix = "STR_STYLE_";

	private static StylePointsManager _instance = null;

	// Bubbles handed out by TriggerStyle that may still be showing
	private List<GameObject> _bubbles = new List<GameObject>();

	public static StylePointsManager GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		// Only the first instance survives, as with the other boot singletons.
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}

		_instance = this;
	}

	/// <summary>
	/// Adds the style's points to the score and shows them at a world position. A count of 0 or 1
	/// awards the points once; COMBO passes its chain length, e.g. 3 triples them.
	/// </summary>
	public void TriggerStyle(StyleType type, int count, Vector3 position)
	{
		int points = GetPoints(type);
		if (count > 1)
		{
			points *= count;
		}

		GameLogic.GetInstance().IncrementScore(points);

		// A bubble that finished its tween went back to the pool inactive and is no longer ours.
		_bubbles.RemoveAll(b => b == null || !b.activeSelf);

		GameObject bubble = ObjectPool.GetInstance().GetObjectForType(_bubbleType, false);
		if (bubble != null)
		{
			bubble.GetComponent<PointsBubble>().SetScore(Localization.Get(_captionPrefix + type.ToString()), points, (Vector2)position, false);
			_bubbles.Add(bubble);
		}
	}

	/// <summary>
	/// Sends the bubbles still showing back to the pool, for a new level.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < _bubbles.Count; ++i)
		{
			// An inactive bubble is already back in the pool; pooling it again would list it twice.
			if (_bubbles[i] != null && _bubbles[i].activeSelf)
			{
				_bubbles[i].GetComponent<PointsBubble>().FinishAnimation();
			}
		}
		_bubbles.Clear();
	}

	private int GetPoints(StyleType type)
	{
		switch (type)
		{
		case StyleType.FLIP:
			return FlipPoints;
		case StyleType.HANG_TIME:
			return HangTimePoints;
		case StyleType.JUGGLE:
			return JugglePoints;
		case StyleType.COMBO:
			return ComboPoints;
		default:
			return OneAndDonePoints;
		}
	}
}
