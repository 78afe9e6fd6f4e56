/*
 * Checks the options screens: language, credits and replaying the intro. Every run starts with
 * IntroDone set, and FromOptions puts the path from the title to the options in front of each
 * test's commands. A PlayerRun keeps its data folder between runs, so a second FromOptions on the
 * same run starts from the prefs the first run saved. Checked pulls out the labels of the ticked
 * entries in a show.
 */
using System.Text.RegularExpressions;

namespace Tests;

/// <summary>Options, language, credits and the intro again, from the main menu.</summary>
public class OptionsTests
{
    private static readonly string[] ToOptions = { "wait 3", "tap Title", "wait 1", "tap Options", "wait 1" };

    private static PlayerRun FromOptions(PlayerRun run, params string[] commands)
    {
        // Run replaces Output, so shows and LastShow read after this refer only to the newest run.
        return run.Run(ToOptions.Concat(commands).ToArray());
    }

    private static string[] Checked(string show)
    {
        // Matches a "Checkmark Checkmark" line directly followed by a Label line and captures the
        // label, giving the ticked entries in screen order.
        return Regex.Matches(show, "Checkmark Checkmark\n *Label \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void TheLanguageChosenIsCheckedSavedAndKept()
    {
        PlayerRun run = FromOptions(new PlayerRun().Prefs(("IntroDone", "i", 1)), "tap Language", "wait 1", "show", "tap ESPANOL", "show", "back", "show");
        string[] shows = MenuTests.Shows(run);
        Assert.StartsWith("InLanguage", shows[0]);
        // The language list offers five entries in this order.
        Assert.Equal(new[] { "ENGLISH", "ESPANOL", "FRANÇAIS", "ITALIANO", "DEUTSCH" }, Regex.Matches(shows[0], "Label \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        Assert.Equal(new[] { "ENGLISH" }, Checked(shows[0]));
        Assert.Equal(new[] { "ESPANOL" }, Checked(shows[1]));
        Assert.StartsWith("InOptions", shows[2]);
        // The choice is saved as a string pref.
        Assert.Contains("Language\ts\tSpanish", run.PrefsText);

        // Running again on the same data folder shows that the saved Spanish choice is still
        // ticked in a new session.
        FromOptions(run, "tap Language", "wait 1", "show");
        Assert.Equal(new[] { "ESPANOL" }, Checked(run.LastShow));
    }

    [Fact]
    public void TheCreditsScrollToTheirEndOrLeaveOnBack()
    {
        // Privacy, EULA and Support each open a link. After 30 s the credits have ended and
        // returned to the options; back leaves a freshly opened credits screen at once.
        PlayerRun run = FromOptions(new PlayerRun().Prefs(("IntroDone", "i", 1)), "tap Credits", "wait 1", "show",
            "tap Privacy", "tap EULA", "tap Support", "wait 5", "show", "wait 25", "show", "tap Credits", "wait 1", "back", "show");
        string[] shows = MenuTests.Shows(run);
        Assert.Equal(new[] { "InCredits", "InCredits", "InOptions", "InOptions" }, MenuTests.States(run));
        // Line breaks appear as the two characters \n in the printed text, hence the escaped
        // backslashes; no STR_ key is left untranslated.
        Assert.Contains("Text \"The Team\\n", shows[0]);
        Assert.Contains("\\nSpecial Thanks\\n", shows[0]);
        Assert.DoesNotContain("STR_", shows[0]);
        // One OpenURL per link tapped, three in all.
        Assert.Equal(3, Regex.Matches(run.Output, "OpenURL http").Count);
    }

    [Fact]
    public void TheIntroPlaysAgainFromTheOptions()
    {
        PlayerRun run = FromOptions(new PlayerRun().Prefs(("IntroDone", "i", 1)), "tap Intro", "wait 3", "show", "tap Skip", "wait 3", "show");
        Assert.Equal(new[] { "InIntro", "InTitle" }, MenuTests.States(run));
        // The replayed intro starts again at Panel1.
        Assert.Contains(" Panel1 ", MenuTests.Shows(run)[0]);
    }
}
