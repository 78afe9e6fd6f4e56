using UnityEngine;

/// <summary>
/// The end of a level: the stars earned for the score, the level's best stars and score saved and
/// the score added to the currency; then a replay, the next mission or the missions map.
/// </summary>
public class ScreenResults : ScreenBase
{
	/// <summary>
	/// The label that displays the score.
	/// </summary>
	public UILabel Score;
	/// <summary>
	/// The bar that fills toward the three star thresholds.
	/// </summary>
	public ScoreBar Bar;

	/// <summary>
	/// The stars earned on this play, one for each threshold reached.
	/// </summary>
	private int _stars = 0;

	/// <summary>
	/// Saves in Start rather than Awake, so the CurrencyIndicator has read the old currency and
	/// counts up to the new one.
	/// </summary>
	protected override void Start()
	{
		GameLogic game = GameLogic.GetInstance();
		int score = game.Score;
		int[] thresholds = game.StarThresholds;

		_stars = 0;
		for(int i = 0; i < thresholds.Length; i++)
		{
			if(score >= thresholds[i])
			{
				_stars++;
			}
		}

		// Only the best stars and the best score are kept.
		string level = game.CurrentLevel;
		ProgressManager.SetStars(level, Mathf.Max(_stars, ProgressManager.GetStars(level)));
		ProgressManager.SetScore(level, Mathf.Max(score, ProgressManager.GetScore(level)));
		ProgressManager.SetCurrency(ProgressManager.GetCurrency() + score);

		Score.text = Utils.FormatLargeInteger(score);
		Bar.Reset(thresholds[0], thresholds[1], thresholds[2]);
		Bar.SetScore(score);

		base.Start();
	}

	private void ActionReplay()
	{
		MoveForward("replay");
	}

	private void ActionNext()
	{
		// The last mission of an area, once won, goes on to its victory.
		string last = UIController.GetInstance().lastLevelPlayed;
		if((last == "level_32" || last == "level_64") && _stars > 0)
		{
			MoveForward("victory");
		}
		else
		{
			MoveForward("next");
		}
	}

	private void ActionLevels()
	{
		MoveForward("level");
	}

	public override void ActionBack()
	{
		ActionLevels();
	}
}
