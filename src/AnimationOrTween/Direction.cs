namespace AnimationOrTween
{
	/// <summary>
	/// Primary direction that the animation should move.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so that a direction can be used as a multiplier or a sign.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
