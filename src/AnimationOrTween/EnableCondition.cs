/*
 * Lists ways to treat a disabled target before playing: nothing, enable first, or ignore.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
