/*
 * Plays the tutorial level as a new user and checks each step in turn: a first screen with no
 * briefing, the welcome text, two reticules, a stop that waits for a tap, and the results. Shows
 * splits the output on "\nstate " so each entry begins with its state, its mode and the time
 * scale.
 */
using System.Text.RegularExpressions;

namespace Tests;

/// <summary>level_01, the tutorial, played by a new user from the missions map.</summary>
public class TrainingTests
{
    [Fact]
    public void TheTutorialLeadsThroughItsStepsToTheResults()
    {
        PlayerRun run = new PlayerRun().Prefs(("IntroDone", "i", 1)).Run("wait 3", "tap Title", "wait 1", "tap Missions", "wait 2",
            "tap level_01/MissionMarker", "wait 1", "show", "wait 3", "show", "tap ForwardButton1", "wait 2", "show", "tap ForwardButton2",
            "wait 4", "show", "press DropBomb", "wait 1.5", "show", "press DropBomb", "wait 1", "show", "wait 2", "show", "wait 2.5",
            "tap ForwardButton4", "wait 8", "show");
        string[] shows = run.Output.Split("\nstate ").Skip(1).ToArray();
        // One second in, the tutorial runs with no mission briefing and no Begin button yet.
        Assert.StartsWith("InGame game Tutorial", shows[0]);
        Assert.DoesNotMatch("Mission Briefing|BeginRun|LoadAtomic|ForwardButton1", shows[0]);
        Assert.Contains("Label1 \"Welcome aboard! Your job is to bomb the enemy below.\"", shows[1]);
        Assert.Contains("ForwardButton1", shows[1]);
        Assert.Contains("Step2", shows[2]);
        Assert.Equal(2, Regex.Matches(shows[2], "object Reticule").Count);
        // In the Attacking step time is stopped and no Tapper is shown yet.
        Assert.StartsWith("InGame game Attacking timeScale 0", shows[3]);
        Assert.DoesNotContain("Tapper", shows[3]);
        // After the first DropBomb press the Tapper and Ammo1 appear.
        Assert.Contains("Tapper", shows[4]);
        Assert.Contains("Ammo1", shows[4]);
        // With ViewingResult the time scale is 1 again, and it drops back to 0 for Step4.
        Assert.StartsWith("InGame game ViewingResult timeScale 1", shows[5]);
        Assert.Contains("object Haggis", shows[5]);
        Assert.StartsWith("InGame game ViewingResult timeScale 0", shows[6]);
        Assert.Contains("Step4", shows[6]);
        // Only one drop sound plays, even though DropBomb was pressed twice.
        Assert.Single(Regex.Matches(run.Output, "Sound Drop"));
        Assert.StartsWith("state InResults", run.LastShow);
    }
}
