/*
 * Drives the console player through the missions map and checks what each run prints. Map writes
 * the starting prefs with IntroDone always set, so the run opens on the title, then taps through
 * to the map before the test's own commands. Shows cuts the output into one entry per `show`, and
 * each entry into the text before the first marker followed by one chunk per marker. The tests
 * cover the markers' labels, locks, medals and pulse, pinch zoom on the map, and how the rate
 * prompt's three answers end up in PlayerPrefs.txt.
 */
using System.Globalization;

namespace Tests;

public class MapTests
{
    static PlayerRun Map(string[] commands, params (string, string, object)[] prefs)
    {
        // The fixed prefix waits out the start, taps Title and then Missions, and waits 2 s so the
        // map is up before the test's first command.
        return new PlayerRun().Prefs(prefs.Prepend(("IntroDone", "i", 1)).ToArray())
            .Run(new[] { "wait 3", "tap Title", "wait 1", "tap Missions", "wait 2" }.Concat(commands).ToArray());
    }

    /// <summary>Each `show` of the run; within it, [1..4] are the four markers' lines.</summary>
    static string[][] Shows(PlayerRun run)
    {
        // Splitting on "\nstate " and skipping the first piece drops everything printed before the
        // first show. Splitting each show on "MissionMarker(Clone)" leaves the header at [0], so
        // four markers give five pieces.
        return run.Output.Split("\nstate ").Skip(1).Select(s => s.Split("MissionMarker(Clone)")).ToArray();
    }

    [Fact]
    public void TheMapShowsTheMissionsLocksMedalsAndLoadsAnUnlockedOne()
    {
        // With no saved progress, tapping the locked level_12 has to leave the map open, while
        // level_01 passes through loading into the game.
        string[][] fresh = Shows(Map(new[] { "show", "tap level_12/MissionMarker", "wait 1", "show",
            "tap level_01/MissionMarker", "wait 0.6", "show", "wait 0.6", "show" }));
        // Five pieces means the header plus exactly four markers.
        Assert.Equal(5, fresh[0].Length);
        Assert.Contains("Label \"1\"", fresh[0][1]);
        Assert.Contains("Pulse", fresh[0][1]);
        Assert.All(fresh[0].Skip(2), m => Assert.Contains("Lock", m));
        Assert.StartsWith("InLevelSelect", fresh[1][0]);
        // The state is InLoadGame 0.6 s after the tap and InGame another 0.6 s later.
        Assert.StartsWith("InLoadGame", fresh[2][0]);
        Assert.StartsWith("InGame", fresh[3][0]);

        // Saved stars here are 2 on level_01, 1 on level_02 and 3 on level_12; level_32 has none.
        string[] played = Shows(Map(new[] { "show" }, ("level_01.stars", "i", 2), ("level_02.stars", "i", 1), ("level_12.stars", "i", 3)))[0];
        // Two stars show Bronze and Silver but not Gold, and three stars add Gold.
        Assert.Contains("Bronze", played[1]);
        Assert.Contains("Silver", played[1]);
        Assert.DoesNotContain("Gold", played[1]);
        Assert.Contains("Gold", played[3]);
        Assert.DoesNotContain("Lock", string.Concat(played));
        // The first quoted text in each marker chunk is its label, so this checks the markers'
        // order on the map.
        Assert.Equal(new[] { "1", "2", "12", "32" }, played.Skip(1).Select(m => m.Split('"')[1]));
        // With these stars the pulse moves to level_32, the only marker without stars.
        Assert.Contains("Pulse", played[4]);

        // Back from level_02, the view centres on it, the last played, rather than on level_32.
        string[] back = Shows(Map(new[] { "tap level_02/MissionMarker", "wait 3", "tap PauseButton", "wait 1", "tap Levels", "wait 3", "show" },
            ("level_01.stars", "i", 2), ("level_02.stars", "i", 1), ("level_12.stars", "i", 3)))[0];
        // back[2] is level_02's marker, the one played last.
        Assert.Contains("Pulse", back[2]);
        Assert.DoesNotContain("Pulse", back[4]);
    }

    [Fact]
    public void APinchZoomsTheMapAndTheMapStays()
    {
        PlayerRun run = Map(new[] { "pinch 1.5", "show", "pinch 1.5", "pinch 1.5", "show", "pinch 0.5", "pinch 0.5", "show" });
        string[] shows = run.Output.Split("\nstate ").Skip(1).ToArray();
        // Takes the number after "Map x" up to the next space or newline and parses it with the
        // invariant culture, so the machine's locale has no effect on the result.
        float Scale(string show) => float.Parse(show.Split("Map x")[1].Split(' ', '\n')[0], CultureInfo.InvariantCulture);
        Assert.True(Scale(shows[0]) > 1f);
        // Two more pinches of 1.5 leave the scale at 1.75, compared to two decimals.
        Assert.Equal(1.75f, Scale(shows[1]), 2);
        // After two 0.5 pinches the map prints no scale at all.
        Assert.DoesNotContain("Map x", shows[2]);
        // No marker prints a scale of its own in any show, so the markers are not zoomed apart
        // from the map.
        Assert.All(shows, s => Assert.DoesNotContain("MissionMarker(Clone) x", s));
    }

    [Fact]
    public void TheRatePromptStopsTimeAndLaterRateAndNeverAreKept()
    {
        (string, string, object) score = ("level_12.score", "i", 5000);
        // Any saved level_12 score makes the prompt eligible, as RuleTests checks with a score of
        // 1.
        PlayerRun later = Map(new[] { "show", "tap Later", "wait 1", "show" }, score);
        Assert.Contains("timeScale 0", later.Output);
        // The prompt is printed after the markers, so it falls into the last marker chunk, [4].
        Assert.Contains("RateThisApp", Shows(later)[0][4]);
        Assert.DoesNotContain("RateThisApp", later.LastShow);
        // Each prefs line is key, kind, value separated by tabs, so [2] is the saved reminder
        // date.
        string remind = later.PrefsText.Split('\n').First(l => l.StartsWith("rtaRemind")).Split('\t')[2];
        // Later sets the reminder three days ahead; the range allows about 14 minutes either way.
        Assert.InRange((DateTime.Parse(remind, CultureInfo.InvariantCulture) - DateTime.Now).TotalDays, 2.99, 3.01);
        Assert.DoesNotContain("RateThisApp", later.Run("wait 3", "tap Title", "wait 1", "tap Missions", "wait 2", "show").LastShow);
        // The reminder still holds after the device's language and region change.
        later.Culture = "th_TH.UTF-8";
        Assert.DoesNotContain("RateThisApp", later.Run("wait 3", "tap Title", "wait 1", "tap Missions", "wait 2", "show").Output);

        PlayerRun rate = Map(new[] { "tap Rate" }, score);
        // Rate and Never both store rtaVersion, and RuleTests shows that a saved rtaVersion keeps
        // the prompt away.
        Assert.Contains("OpenURL market://", rate.Output);
        Assert.Contains("rtaVersion", rate.PrefsText);

        PlayerRun never = Map(new[] { "tap Never" }, score);
        Assert.Contains("rtaVersion", never.PrefsText);
        Assert.DoesNotContain("RateThisApp", never.Run("wait 3", "tap Title", "wait 1", "tap Missions", "wait 2", "show").LastShow);
    }
}
