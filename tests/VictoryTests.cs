/*
 * Wins level_32 from a run with one star on level_12, then follows the victory screen. X reads
 * Bomber1's printed x position with the invariant culture, which shows the bombers crossing the
 * screen; the text and its forward button appear only after they pass, and tapping the button
 * leads back to the map.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Tests;

/// <summary>level_32 won, then its victory: bombers fly past, the text types, and on to the map.</summary>
public class VictoryTests
{
    [Fact]
    public void WinningLevel32PlaysTheVictory()
    {
        PlayerRun run = new PlayerRun().Prefs(("IntroDone", "i", 1), ("level_12.stars", "i", 1)).Run("wait 3", "tap Title", "wait 1",
            "tap Missions", "wait 2", "tap level_32/MissionMarker", "wait 3", "tap OkButton", "tap BeginRun", "wait 3", "press DropBomb",
            "wait 20", "tap Next", "wait 1", "show", "wait 11", "show", "tap ForwardButton1", "show", "wait 2", "show");
        string[] shows = run.Output.Split("\nstate ").Skip(1).ToArray();
        float X(string show) => float.Parse(Regex.Match(show, @"object Bomber1 at (\S+)").Groups[1].Value, CultureInfo.InvariantCulture);
        Assert.StartsWith("InVictory", shows[0]);
        Assert.DoesNotMatch("Label1|ForwardButton1", shows[0]);
        // The bomber starts left of 0 and is past 20 after 11 s.
        Assert.True(X(shows[0]) < 0 && X(shows[1]) > 20);
        Assert.Contains("Label1 \"The land is free! Well done.\"", shows[1]);
        Assert.Contains("ForwardButton1", shows[1]);
        Assert.StartsWith("InVictory", shows[2]);
        // A tap on ForwardButton1 brings up the Scrim, and 2 s later the map is open again.
        Assert.Contains("Scrim", shows[2]);
        Assert.StartsWith("state InLevelSelect", run.LastShow);
    }
}
