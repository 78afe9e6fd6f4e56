/*
 * Plays levels end to end through the console player, with seeded prefs that open level_02, and
 * checks the printed snapshots, the logged analytics and sounds, and the saved prefs. Each test
 * joins the shared command lists below with collection expressions: Enter reaches the briefing,
 * and Run1 then Run2 win the level. Whether the drops land where the level needs them rests on the
 * timed waits in those lists, so they must stay in step with the level.
 */
using System.Text.RegularExpressions;

namespace Tests;

/// <summary>level_02 reached from the missions map (level_01 won, so level_02 is open), as a user does.</summary>
public class LevelTests
{
    /// <summary>
    /// level_01 won with three stars opens level_02, and IntroDone makes the game start as a second
    /// start, with the intro already seen.
    /// </summary>
    static readonly (string, string, object)[] Open = { ("IntroDone", "i", 1), ("level_01.stars", "i", 3) };
    /// <summary>
    /// Ends on level_02's briefing after its three-second wait; the tests tap OkButton next to
    /// begin play.
    /// </summary>
    static readonly string[] Enter = { "wait 3", "tap Title", "wait 1", "tap Missions", "wait 2", "tap level_02/MissionMarker", "wait 3" };
    // The Haggis dropped onto the tank, then the Andouille by the turret: the level is won.
    static readonly string[] Run1 = { "tap BeginRun", "wait 6.9", "press DropBomb" };
    /// <summary>
    /// The second run waits longer before its drop, then waits 15 seconds for the results and ends
    /// on a snapshot, so LastShow is the results screen.
    /// </summary>
    static readonly string[] Run2 = { "tap BeginRun", "wait 12.2", "press DropBomb", "wait 15", "show" };

    /// <summary>
    /// One entry per show command, in order, each without its leading state word.
    /// </summary>
    static string[] Shows(PlayerRun run) => run.Output.Split("\nstate ").Skip(1).ToArray();

    [Fact]
    public void ALevelIsPlayedToItsEnd()
    {
        // After Run1, a snapshot 2.5 seconds on catches the points bubble, and one 5.5 seconds
        // later shows the next run waiting with one bomb spent.
        PlayerRun run = new PlayerRun().Prefs(Open).Run([.. Enter, "show", "tap OkButton", "drag 200 0", .. Run1,
            "wait 2.5", "show", "wait 5.5", "show", .. Run2]);
        string[] shows = Shows(run);
        Assert.StartsWith("InGame game WaitingForGo", shows[0]);
        Assert.Contains("AmmoType \"Haggis\"", shows[0]);
        Assert.Contains("PointsBubble", shows[1]);
        Assert.StartsWith("InGame game WaitingForGo", shows[2]);
        // Ammo4 and the Cannon object are gone while the Turret remains, for the second run's
        // bomb.
        Assert.DoesNotContain("Ammo4", shows[2]);
        Assert.DoesNotContain("object Cannon", shows[2]);
        Assert.Contains("object Turret", shows[2]);
        Assert.Matches("Score \"[1-9][0-9,]*\"", shows[2]);
        Assert.Contains("Analytics Begin Level {Area=01, Level=level_02}", run.Output);
        Assert.Matches(@"Analytics Level Complete \{Area=01, Level=level_02, Score=\d+, Bombs Left=2\}", run.Output);
        Assert.Equal(2, Regex.Matches(run.Output, "Sound BombBonus").Count);
        // Each of the two unused bombs is cashed in for 10,000 after the level is won.
        int won = int.Parse(Regex.Match(run.Output, @"Level Complete \{[^}]*Score=(\d+)").Groups[1].Value);
        Assert.Contains("Score \"" + (won + 20000).ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + "\"", run.LastShow);
        Assert.StartsWith("state InResults", run.LastShow);
        Assert.DoesNotContain("object Turret", run.LastShow);
    }

    [Fact]
    public void BombsBeyondTheHudsFourSlotsAreCashedInToo()
    {
        // level_12 holds six bombs and is won with the first: five are cashed in, three of them from a slot.
        PlayerRun run = new PlayerRun().Prefs(("IntroDone", "i", 1), ("level_02.stars", "i", 1)).Run("wait 3", "tap Title", "wait 1",
            "tap Missions", "wait 2", "tap level_12/MissionMarker", "wait 3", "tap OkButton", "tap BeginRun", "wait 3", "press DropBomb",
            "wait 25", "show");
        Assert.Contains("Bombs Left=5", run.Output);
        Assert.Equal(3, Regex.Matches(run.Output, "Sound BombBonus").Count);
        Assert.StartsWith("state InResults", run.LastShow);
        // At 10,000 a bomb, five bombs make 50,000, so the single drop accounts for the other
        // 12,500.
        Assert.Contains("Score \"62,500\"", run.LastShow);
    }

    [Fact]
    public void TheAtomicBombClearsTheLevel()
    {
        PlayerRun run = new PlayerRun().Prefs([.. Open, ("Atomic", "i", 1)]).Run([.. Enter, "tap OkButton", "tap LoadAtomic", "wait 1",
            "tap Yes", "wait 1", "show", "tap OkButton", "tap LoadAtomic", "wait 1", "show", .. Run1, "wait 3", "show", "wait 15", "show"]);
        string[] shows = Shows(run);
        Assert.Contains("AmmoType \"Atomic Bomb\"", shows[0]);
        // With the atomic bomb loaded, no second ammo slot is listed.
        Assert.DoesNotContain("Ammo2", shows[0]);
        // The confirmation popup has closed after Yes.
        Assert.DoesNotContain("GenPop", shows[1]);
        Assert.Contains("object Turret", shows[2]);
        Assert.StartsWith("state InResults", run.LastShow);
        // None of the turret, truck or V2 rocket objects is left, and the single atomic bomb in
        // stock is spent down to 0.
        Assert.DoesNotMatch("object (Turret|Truck|V2Rocket)", run.LastShow);
        Assert.Contains("Atomic\ti\t0", run.PrefsText);
    }

    [Fact]
    public void FastForwardIsOfferedFourSecondsAfterADrop()
    {
        PlayerRun run = new PlayerRun().Prefs(Open).Run([.. Enter, "tap OkButton", .. Run1, "wait 3", "show", "wait 1.5", "show",
            "hold FastForward", "show", "release FastForward", "show"]);
        string[] shows = Shows(run);
        // Three seconds after the drop the button is not offered yet; at 4.5 seconds it is, and
        // holding it runs the game at three times speed until it is released.
        Assert.DoesNotContain("FastForward", shows[0]);
        Assert.Contains("FastForward", shows[1]);
        Assert.StartsWith("InGame game ViewingResult timeScale 3", shows[2]);
        Assert.StartsWith("InGame game ViewingResult timeScale 1", shows[3]);
    }

    [Fact]
    public void OnlyOneBombDropsInARun()
    {
        // A DropBomb before BeginRun drops nothing, so all four slots remain. A second DropBomb
        // three frames into the run is ignored, so only one Drop sound is logged.
        PlayerRun run = new PlayerRun().Prefs(Open).Run([.. Enter, "back", "press DropBomb", "wait 1", "show",
            .. Run1, "frames 3", "press DropBomb", "wait 1", "show"]);
        string[] shows = Shows(run);
        Assert.Contains("Ammo4", shows[0]);
        Assert.DoesNotContain("object Haggis", shows[0]);
        Assert.DoesNotContain("Ammo4", shows[1]);
        Assert.Contains("Ammo3", shows[1]);
        Assert.Single(Regex.Matches(run.Output, "Sound Drop"));
    }

    [Fact]
    public void TheResultsSaveTheLevelAndLeadOn()
    {
        // Run1, a pause, and Run2 make one full playthrough; it is played twice, once before
        // Replay and once before Levels.
        string[] play = [.. Run1, "wait 8", .. Run2];
        PlayerRun run = new PlayerRun().Prefs(Open).Run([.. Enter, "tap OkButton", .. play, "tap Replay", "wait 2", "show",
            "tap OkButton", .. play, "tap Levels", "wait 2", "show"]);
        string[] shows = Shows(run);
        int Score(string show) => int.Parse(Regex.Match(show, "Score \"([0-9,]+)\"").Groups[1].Value.Replace(",", ""));
        // Counts the star icon lines; the trailing newline keeps longer icon names that begin the
        // same way from counting.
        int Stars(string show) => Regex.Matches(show, "Star. hud_icn_star\n").Count;
        Assert.StartsWith("InResults", shows[0]);
        Assert.StartsWith("InResults", shows[2]);
        Assert.InRange(Stars(shows[0]), 1, 3);
        Assert.StartsWith("InGame", shows[1]);
        Assert.Contains("Score \"0\"", shows[1]);
        Assert.StartsWith("state InLevelSelect", run.LastShow);
        // On the level select, two lines start with Bronze and one with Lock.
        Assert.Equal(2, Regex.Matches(run.LastShow, @"\n\s+Bronze").Count);
        Assert.Single(Regex.Matches(run.LastShow, @"\n\s+Lock"));
        // Only the better of the two runs' stars and scores is saved, while the currency adds both
        // scores, since no currency was seeded.
        Assert.Contains("level_02.stars\ti\t" + Math.Max(Stars(shows[0]), Stars(shows[2])), run.PrefsText);
        Assert.Contains("level_02.score\ti\t" + Math.Max(Score(shows[0]), Score(shows[2])), run.PrefsText);
        Assert.Contains("Currency\ti\t" + (Score(shows[0]) + Score(shows[2])), run.PrefsText);
    }

    [Fact]
    public void PauseResumesOrLeavesTheLevel()
    {
        PlayerRun run = new PlayerRun().Prefs(Open).Run([.. Enter, "tap OkButton", "tap PauseButton", "show", "tap Resume", "show",
            "tap PauseButton", "back", "show", "tap PauseButton", "tap Options", "show", "tap Language", "show", "back", "back", "show",
            "tap Replay", "wait 2", "show", "tap OkButton", "tap PauseButton", "tap Levels", "wait 2", "show"]);
        string[] shows = Shows(run);
        // Pausing sets timeScale to 0; both Resume and back from the pause menu return to the game
        // at 1.
        Assert.StartsWith("InPause game WaitingForGo timeScale 0", shows[0]);
        Assert.StartsWith("InGame game WaitingForGo timeScale 1", shows[1]);
        Assert.StartsWith("InGame", shows[2]);
        Assert.StartsWith("InPauseOptions", shows[3]);
        Assert.StartsWith("InPauseLanguage", shows[4]);
        // Two backs step from the language list to the pause options and then to the pause menu.
        Assert.StartsWith("InPause ", shows[5]);
        Assert.StartsWith("InGame", shows[6]);
        // Replay restarts the level at its briefing.
        Assert.Contains("Mission Briefing", shows[6]);
        Assert.StartsWith("state InLevelSelect", run.LastShow);
        // Leaving for the level select removes every one of the level's objects from the snapshot.
        Assert.DoesNotContain("object ", run.LastShow);
    }
}
