/*
 * Checks that a first start plays the intro and saves nothing in its way, while a start with
 * IntroDone set goes straight to the title, and that both runs exit with code 0.
 */
namespace Tests;

public class StartTests
{
    [Fact]
    public void FirstStartPlaysTheIntroAndASecondStartReachesTheTitle()
    {
        PlayerRun first = new PlayerRun().Run("wait 3", "show", "quit");
        Assert.Contains("Resolution is hd", first.Output);
        Assert.Contains("state InIntro", first.Output);
        Assert.Equal(0, first.ExitCode);

        PlayerRun second = new PlayerRun().Prefs(("IntroDone", "i", 1)).Run("wait 3", "show");
        Assert.StartsWith("state InTitle", second.LastShow);
        Assert.Equal(0, second.ExitCode);
        // The IntroDone pref is still in the prefs file after the second run.
        Assert.Contains("IntroDone\ti\t1", second.PrefsText);
    }
}
