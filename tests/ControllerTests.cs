namespace Tests;

/// <summary>The menus and a mission played with a controller only (d-pad keys, Submit, DropBomb).</summary>
public class ControllerTests
{
    [Fact]
    public void TheDpadAndSubmitLeadThroughTheMenusIntoAMission()
    {
        PlayerRun run = new PlayerRun().Prefs(("IntroDone", "i", 1), ("level_01.stars", "i", 3)).Run("wait 3", "key DownArrow",
            "press Submit", "wait 1", "show", "key RightArrow", "press Submit", "wait 1", "show", "back", "wait 1", "key RightArrow",
            "press Submit", "wait 1", "show", "back", "wait 1", "key LeftArrow", "key LeftArrow", "press Submit", "wait 2",
            "press Submit", "wait 3", "show", "press Submit", "press Submit", "show", "wait 5.9", "press DropBomb", "wait 1");
        string[] shows = MenuTests.Shows(run);
        Assert.StartsWith("InMainMenu", shows[0]);
        Assert.Contains("Missions ButtonMissionsPress", shows[0]);
        Assert.StartsWith("InCollection", shows[1]);
        Assert.StartsWith("InOptions", shows[2]);
        Assert.Contains("Language ButtonLanguagePress", shows[2]);
        Assert.StartsWith("InGame game WaitingForGo", shows[3]);
        Assert.Contains("OkButton popup_btn_ok_press", shows[3]);
        Assert.StartsWith("InGame game Attacking", shows[4]);
        Assert.Contains("Analytics Begin Level {Area=01, Level=level_02}", run.Output);
        Assert.Contains("Sound Drop", run.Output);

        // A switch from touch to the d-pad gives the main menu's focus back.
        PlayerRun touched = MenuTests.Second("wait 3", "tap Title", "wait 1", "key RightArrow", "show");
        Assert.Contains("Missions ButtonMissionsPress", touched.LastShow);

        // The d-pad reaches the atomic bomb from Go, and Yes from the confirmation's first focus, No.
        PlayerRun atomic = new PlayerRun().Prefs(("IntroDone", "i", 1), ("level_01.stars", "i", 3), ("Atomic", "i", 2)).Run("wait 3",
            "key DownArrow", "press Submit", "wait 1", "press Submit", "wait 2", "press Submit", "wait 3", "press Submit", "wait 1",
            "key LeftArrow", "press Submit", "wait 1", "show", "key LeftArrow", "press Submit", "wait 1", "show");
        Assert.Contains("No gen_button_red_press", MenuTests.Shows(atomic)[0]);
        Assert.Contains("Ammo1 hud_icn_AtomicSausage", atomic.LastShow);
        Assert.Contains("Atomic\ti\t1", atomic.PrefsText);

        // In the collection, left from the first column's lower plane reaches the atomic bomb.
        PlayerRun collection = new PlayerRun().Prefs(("IntroDone", "i", 1)).Run("wait 3", "key DownArrow", "press Submit", "wait 1",
            "key RightArrow", "press Submit", "wait 3", "key RightArrow", "key DownArrow", "key LeftArrow", "press Submit", "wait 1", "show");
        Assert.Contains("You need more coins for the atomic bomb.", collection.LastShow);
    }
}
