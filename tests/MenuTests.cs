/*
 * Checks the intro, the title, the quit popup and the main menu through whole player runs. Second
 * starts from prefs with IntroDone set so that the run begins on the title. Shows and States read
 * the printed output, one entry per `show`, with the state name as the first word of each entry.
 * Both are internal so that OptionsTests can use them too.
 */
using System.Text.RegularExpressions;

namespace Tests;

/// <summary>The intro, the title, the exit popup and the main menu.</summary>
public class MenuTests
{
    /// <summary>Each `show` of the run, from its state on.</summary>
    internal static string[] Shows(PlayerRun run)
    {
        // Text printed before the first `show` is dropped, so Shows(run)[0] is the first show.
        return run.Output.Split("\nstate ").Skip(1).ToArray();
    }

    internal static string[] States(PlayerRun run)
    {
        // Each show begins with its state name followed by a space.
        return Shows(run).Select(s => s.Split(' ')[0]).ToArray();
    }

    internal static PlayerRun Second(params string[] commands)
    {
        // IntroDone set to 1 skips the intro, as StartTests shows.
        return new PlayerRun().Prefs(("IntroDone", "i", 1)).Run(commands);
    }

    [Fact]
    public void TheIntroShowsFourPanelsAndEndsOnTheTitle()
    {
        // Each `back` moves the intro on one panel, so the four shows are panels 1 to 4 and the
        // fourth `back` ends it.
        PlayerRun run = new PlayerRun().Run("wait 3", "show", "back", "show", "back", "show", "back", "show", "back", "wait 3", "show", "quit");
        string[] shows = Shows(run);
        for (int i = 1; i <= 4; i++)
        {
            Assert.StartsWith("InIntro", shows[i - 1]);
            // Distinct over the \bPanel\d\b matches requires exactly one panel name in the show,
            // and it must be the panel for that step.
            Assert.Equal(new[] { "Panel" + i }, Regex.Matches(shows[i - 1], @"\bPanel\d\b").Select(m => m.Value).Distinct());
        }
        Assert.StartsWith("InTitle", shows[4]);
        // Finishing the intro saves IntroDone, which sends later starts straight to the title.
        Assert.Contains("IntroDone\ti\t1", run.PrefsText);

        PlayerRun skip = new PlayerRun().Run("wait 3", "tap Skip", "wait 3", "show", "quit");
        Assert.Equal(new[] { "InTitle" }, States(skip));
        // After Skip and 3 s the title shows with no black fade left over.
        Assert.DoesNotContain("Fade Black", skip.LastShow);
    }

    [Fact]
    public void TheTitleOpensTheMainMenuOnATapOrSubmit()
    {
        PlayerRun title = Second("wait 3", "show", "tap Title", "wait 1", "show");
        Assert.Equal(new[] { "InTitle", "InMainMenu" }, States(title));
        Assert.Contains("TapToStart \"Tap to start\"", Shows(title)[0]);
        // The title's sounds play in this order.
        Assert.Contains("Sound Title1\nSound Title2\nSound Sausage\nSound Wings\n", title.Output);
        // Reopened under a controller, the title asks for the button.
        Assert.Contains("TapToStart \"Press the button to start\"", Second("wait 3", "tap Title", "wait 1", "key DownArrow", "back", "wait 3", "show").LastShow);
        Assert.Equal(new[] { "InMainMenu" }, States(Second("wait 3", "press Submit", "wait 1", "show")));
    }

    [Fact]
    public void BackOnTheTitleAsksBeforeQuitting()
    {
        // Back opens the popup and No closes it; then back and Yes quit.
        PlayerRun run = Second("wait 3", "back", "show", "tap No", "show", "back", "tap Yes", "show", "quit");
        string[] shows = Shows(run);
        Assert.Contains("Title \"Quit\"", shows[0]);
        Assert.Contains("Message \"Do you want to leave the game?\"", shows[0]);
        Assert.StartsWith("InTitle", shows[1]);
        Assert.DoesNotContain("GenPop", shows[1]);
        // Only two shows are printed: the show after Yes never comes because the player has quit.
        Assert.Equal(2, shows.Length);
        Assert.Contains("Application.Quit", run.Output);
    }

    [Fact]
    public void TheMainMenuButtonsAndPostersOpenTheirScreens()
    {
        PlayerRun run = Second("wait 3", "tap Title", "wait 1",
            "tap Missions", "wait 1", "show", "back", "wait 1", "show", "tap Collection", "wait 1", "show", "back", "wait 1",
            "tap Options", "wait 1", "show", "back", "wait 1", "back", "wait 1", "show", "tap Title", "wait 1",
            "tap MissionsPoster", "wait 1", "show", "back", "wait 1", "tap CollectionPoster", "wait 1", "show", "back", "wait 1",
            "tap OptionsPoster", "wait 1", "show");
        // Each back returns to the main menu; the back sent from the main menu itself returns to
        // the title, where the posters are then tried.
        Assert.Equal(new[] { "InLevelSelect", "InMainMenu", "InCollection", "InOptions", "InTitle", "InLevelSelect", "InCollection", "InOptions" }, States(run));
    }
}
