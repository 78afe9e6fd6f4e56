/*
 * Drives the collection screen through the console player from seeded prefs, then checks each
 * printed snapshot and the prefs file the game saves: one test buys and selects a plane, the other
 * buys an atomic bomb after first declining.
 */
using System.Text.RegularExpressions;

namespace Tests;

public class CollectionTests
{
    /// <summary>
    /// Goes from the title through the main menu to the collection and ends on a snapshot, so every
    /// test's shows[0] is the collection as it was entered.
    /// </summary>
    private static readonly string[] ToCollection = { "wait 3", "tap Title", "wait 1", "tap Collection", "wait 3", "show" };

    /// <summary>
    /// Splitting on the snapshot marker and skipping the text before the first one leaves one entry
    /// per show command, in order, each without its leading state word.
    /// </summary>
    private static string[] Shows(PlayerRun run) => run.Output.Split("\nstate ").Skip(1).ToArray();

    [Fact]
    public void PlanesAreBoughtWithEnoughCurrencyAndSelected()
    {
        PlayerRun run = new PlayerRun().Prefs(("IntroDone", "i", 1), ("Currency", "i", 30000)).Run(ToCollection.Concat(new[] {
            "tap PlaneContainer/Select#3", "wait 1", "show", "tap Yes", "wait 1", "show",
            "tap PlaneContainer/Select#2", "wait 1", "show", "tap Yes", "wait 1", "tap PlaneContainer/Select#2", "wait 1", "show" }).ToArray());
        string[] shows = Shows(run);
        Assert.StartsWith("InCollection", shows[0]);
        Assert.Matches("Name \"Bomber\"\\s+StaticLabel", shows[0]);
        Assert.Contains("UnlockAt \"25,000\"", shows[0]);
        Assert.Contains("UnlockAt \"60,000\"", shows[0]);
        Assert.Equal(2, Regex.Matches(shows[0], "Name \"Locked\"").Count);
        Assert.Contains("Not enough coins", shows[1]);
        Assert.DoesNotContain("GenPop", shows[2]);
        Assert.Contains("Are you sure?", shows[3]);
        Assert.Matches("Name \"Dive Bomber\"\\s+StaticLabel", shows[4]);
        // 30,000 less the 25,000 at which the Dive Bomber unlocks leaves 5,000, and the 60,000
        // plane that was refused stays locked.
        Assert.Contains("Currency\ti\t5000", run.PrefsText);
        Assert.Contains("DiveBomber.unlocked\ti\t1", run.PrefsText);
        Assert.DoesNotContain("HeavyBomber.unlocked", run.PrefsText);
        Assert.Contains("BomberType\ts\tDiveBomber", run.PrefsText);
    }

    [Fact]
    public void AtomicBombsAreBoughtOneAtATime()
    {
        PlayerRun run = new PlayerRun().Prefs(("IntroDone", "i", 1), ("Currency", "i", 100000)).Run(ToCollection.Concat(new[] {
            "tap Buy", "wait 1", "tap No", "wait 1", "tap Buy", "wait 1", "tap Yes", "wait 1", "show" }).ToArray());
        string[] shows = Shows(run);
        Assert.Contains("Quantity \"x0\"", shows[0]);
        Assert.Contains("UnlockAt \"10,000\"", shows[0]);
        Assert.Contains("Quantity \"x1\"", shows[1]);
        Assert.Contains("Atomic\ti\t1", run.PrefsText);
        // 100,000 less one 10,000 bomb, because the first Buy was declined with No.
        Assert.Contains("Currency\ti\t90000", run.PrefsText);
    }
}
