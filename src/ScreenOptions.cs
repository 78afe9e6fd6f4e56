/// <summary>
/// Options screen: opens the language, credits and intro screens. In the pause menu it serves
/// "Options Screen", which has only the language button.
/// </summary>
public class ScreenOptions : ScreenBase
{
	public void ActionLanguage()
	{
		MoveForward("language");
	}
	
	public void ActionCredits()
	{
		MoveForward("credits");
	}
	
	public void ActionIntro()
	{
		MoveForward("intro");
	}
}
