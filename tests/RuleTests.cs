/*
 * Checks the game's rules in-process, in a single GameSession shared through an xUnit collection,
 * with the tests ordered by Tests.ByName. Each test depends on the state the earlier ones leave: C
 * moves from the title to the map, D works on that map, E enters level_02, and the pool and tank
 * tests work inside that level. session.Do feeds player commands or runs an action, and its
 * returned text is searched for logged messages. Prefs that a test sets are deleted before it ends
 * so they do not carry into later tests.
 */
using UnityEngine;
using State = UIController.State;

namespace Tests;

/// <summary>The rules that the jobs rest on, in one game session that goes from the title into level_02.</summary>
[Collection(nameof(GameSession))]
[TestCaseOrderer("Tests.ByName", "Tests")]
public class RuleTests(GameSession session)
{
    /// <summary>
    /// UIController is reached through its singleton getter on each use.
    /// </summary>
    static UIController UI => UIController.GetInstance();

    [Fact]
    public void A_TimesNumbersCountsFactionsAndLanguages()
    {
        // 59.5 s rounds up to 1:00; from an hour up the format is h:mm:ss; from a day up only
        // whole days are shown, with the localized singular or plural word, so 86400 + 3600 is "1
        // day".
        Assert.Equal("1:00", Utils.FormatTime(59.5));
        Assert.Equal("0:05", Utils.FormatTime(5));
        Assert.Equal("1:01:01", Utils.FormatTime(3661));
        Assert.Equal("1 " + Localization.Get("STR_DAY"), Utils.FormatTime(86400 + 3600));
        Assert.Equal("2 " + Localization.Get("STR_DAYS"), Utils.FormatTime(2 * 86400 + 50));
        // Groups of three digits are separated with commas; for -1500 the expected text has no
        // separator.
        Assert.Equal("1,234,005", Utils.FormatLargeInteger(1234005));
        Assert.Equal("999", Utils.FormatLargeInteger(999));
        Assert.Equal("-1500", Utils.FormatLargeInteger(-1500));

        // Frames of 1/30 s: 1000 over 2 s is 16 a frame; the last step stops at the target; a step under 1 is 1.
        Assert.Equal(16, Utils.CountTowardsTarget(0, 0, 1000, 2f));
        // 995 + 16 would pass 1000, so the step stops at the target.
        Assert.Equal(1000, Utils.CountTowardsTarget(995, 0, 1000, 2f));
        // 20 over 100 s is 20 / 3000 ≈ 0.007 a frame, which is raised to 1; the next line shows
        // the same step going down.
        Assert.Equal(11, Utils.CountTowardsTarget(10, 0, 20, 100f));
        Assert.Equal(9, Utils.CountTowardsTarget(10, 20, 0, 100f));

        // The id is parsed as a number, so "01" is the same as 1, and text that is not a number
        // throws FormatException.
        Assert.Equal(Faction.Type.BLUE, Faction.GetFactionFromId("01"));
        Assert.Equal(Faction.Type.RED, Faction.GetFactionFromId("2"));
        Assert.Throws<FormatException>(() => Faction.GetFactionFromId("x"));
        Assert.Equal("Blue", Faction.GetStringIdentifier(Faction.Type.GREEN));
        Assert.Equal(0f, Faction.GetCloudTint(Faction.Type.RED).a);

        // A language outside the supported set falls back to English.
        Assert.Equal("Spanish", ScreenLanguage.ValidateLanguage("Spanish"));
        Assert.Equal("English", ScreenLanguage.ValidateLanguage("Chinese"));
        Assert.Equal("English", ScreenLanguage.ValidateLanguage("Klingon"));
    }

    [Fact]
    public void B_RatePromptAndPlanesFollowTheSavedProgress()
    {
        // With clean prefs there is no prompt; a level_12 score turns it on, a future rtaRemind
        // date holds it off, a past one lets it through again, and a saved rtaVersion stops it in
        // every case.
        Assert.False(RateThisAppManager.ShouldShowPrompt());
        PlayerPrefs.SetInt("level_12.score", 1);
        Assert.True(RateThisAppManager.ShouldShowPrompt());
        PlayerPrefs.SetString("rtaRemind", DateTime.Now.AddDays(1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.False(RateThisAppManager.ShouldShowPrompt());
        PlayerPrefs.SetString("rtaRemind", DateTime.Now.AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(RateThisAppManager.ShouldShowPrompt());
        PlayerPrefs.SetString("rtaVersion", "1.0");
        Assert.False(RateThisAppManager.ShouldShowPrompt());
        foreach (string key in new[] { "level_12.score", "rtaRemind", "rtaVersion" }) PlayerPrefs.DeleteKey(key);

        // A plane priced 0 counts as unlocked; a priced one counts only after UnlockPlane, which
        // saves the DiveBomber.unlocked key.
        Assert.True(ProgressManager.IsPlaneUnlocked("Bomber", 0));
        Assert.False(ProgressManager.IsPlaneUnlocked("DiveBomber", 25000));
        ProgressManager.UnlockPlane(new Planes.PlaneInfo { Key = "DiveBomber", Price = 25000 });
        Assert.True(ProgressManager.IsPlaneUnlocked("DiveBomber", 25000));
        PlayerPrefs.DeleteKey("DiveBomber.unlocked");
    }

    [Fact]
    public void C_MovesBranchesAndFades()
    {
        Assert.Equal(State.InTitle, UI.currentState);
        // Going back from the title is refused with an error and leaves the state unchanged.
        Assert.Contains("Invalid move backward from InTitle", session.Do(() => UI.MoveBackward()));
        Assert.Equal(State.InTitle, UI.currentState);

        session.Do("tap Title", "wait 1");
        // From the main menu, "results" is no valid move, and the state stays as it was.
        session.Do(() => UI.MoveForward("results"));
        Assert.Equal(State.InMainMenu, UI.currentState);

        // Credits branch off the options and come back to them.
        session.Do("tap Options", "wait 1", "tap Credits", "wait 1");
        Assert.Equal(State.InCredits, UI.currentState);
        session.Do("back", "wait 1");
        Assert.Equal(State.InOptions, UI.currentState);
        // Only one branch is kept: a second push is refused with an error.
        UI.Mark();
        Assert.Contains("Cannot push more than one branch!", session.Do(() => UI.MoveForward("credits")));
        // The back here returns to the options.
        session.Do("back", "wait 1");
        Assert.Equal(State.InOptions, UI.currentState);

        // The fade callback is cleared before it runs, so it may start the next fade with its own callback.
        int toBlack = 0, fromBlack = 0;
        UI.FadeToBlack(() => { toBlack++; UI.FadeFromBlack(() => fromBlack++); });
        // Two seconds cover both fades, and each callback runs exactly once.
        session.Do("wait 2");
        Assert.Equal((1, 1), (toBlack, fromBlack));

        session.Do("back", "wait 1", "tap Missions", "wait 2");
        Assert.Equal(State.InLevelSelect, UI.currentState);
    }

    [Fact]
    public void D_AMissionUnlocksOnceItsParentHasAStar()
    {
        // Single throws if the map holds no marker for that scene or more than one.
        MissionPlaceholder Mission(string scene) => UnityEngine.Object.FindObjectsOfType<MissionPlaceholder>().Single(m => m.MissionScene == scene);
        // UpdateLock returns true for a locked mission: level_01 starts open and level_02 locked.
        Assert.False(Mission("level_01").UpdateLock());
        Assert.True(Mission("level_02").UpdateLock());

        // Reopening the map makes the markers pick up the new star: level_02 opens while level_12
        // stays locked.
        ProgressManager.SetStars("level_01", 1);
        session.Do("back", "wait 1", "tap Missions", "wait 2");
        Assert.False(Mission("level_02").UpdateLock());
        Assert.True(Mission("level_12").UpdateLock());
    }

    [Fact]
    public void E_ALevelsThresholdsSceneryScoreAndCameraBounds()
    {
        session.Do("tap level_02/MissionMarker", "wait 3", "tap OkButton", "wait 1");
        Assert.Equal(State.InGame, UI.currentState);
        // level_02 belongs to area "01".
        Assert.Equal("01", UI.GetAreaId());

        // One star is the enemies' points; three stars at least 2000 more; two stars halfway.
        GameLogic game = GameLogic.GetInstance();
        int enemies = UnityEngine.Object.FindObjectsOfType<DestructibleEnemy>().Sum(e => e.Score);
        Assert.Equal(enemies, game.StarThresholds[0]);
        Assert.True(game.StarThresholds[2] >= enemies + 2000);
        // The middle threshold uses integer division of the sum of the other two.
        Assert.Equal((game.StarThresholds[0] + game.StarThresholds[2]) / 2, game.StarThresholds[1]);

        // Wood is worth 10 a square unit of the sprite: at least 10, in tens.
        DestructibleScenery crate = GameObject.Find("Crate").GetComponent<DestructibleScenery>();
        Assert.Equal(10, crate.Score);
        // The copy works out its score from the crate's scale at creation. Destroy takes effect
        // only at the end of the frame, so copy.Score can still be read, and "frames 1" then lets
        // the destruction happen.
        int ScoreAtScale(float x, float y)
        {
            crate.transform.localScale = new Vector3(x, y, 1f);
            DestructibleScenery copy = UnityEngine.Object.Instantiate(crate, new Vector3(0f, 60f, 0f), Quaternion.identity);
            UnityEngine.Object.Destroy(copy.gameObject);
            crate.transform.localScale = Vector3.one;
            return copy.Score;
        }
        // At 2.9 times the area the score is 20, still in tens; at a quarter of the area it stays
        // at the minimum of 10.
        Assert.Equal(20, ScoreAtScale(2.9f, 1f));
        Assert.Equal(10, ScoreAtScale(0.5f, 0.5f));
        session.Do("frames 1");

        CameraController camera = Camera.main.GetComponent<CameraController>();
        // Clamping a point far to the left gives MinX plus half the view width, and the same half
        // is then kept from MaxX on the right.
        float half = camera.ClampCameraTargetPos(new Vector3(-1e4f, 0, 0)).x - camera.MinX;
        Assert.True(half > 0);
        Assert.Equal(camera.MaxX - half, camera.ClampCameraTargetPos(new Vector3(1e4f, 0, 0)).x, 3);
        // Far upwards the target passes through unclamped, within float precision at 1e4; far
        // downwards it stops at the same height as at -10.
        Assert.Equal(2.5f, camera.ClampCameraTargetPos(new Vector3(0, 2.5f + 1e4f, 0)).y - 1e4f, 1);
        Assert.Equal(camera.ClampCameraTargetPos(new Vector3(0, -1e4f, 0)).y, camera.ClampCameraTargetPos(new Vector3(0, -10f, 0)).y);

        // A shake moves the camera about where it began, and once over leaves it upright there.
        CameraController.PanTarget target = camera.CurrentTarget;
        // With no pan target the camera stays still, so any movement comes from the shake; the
        // target is restored at the end.
        camera.CurrentTarget = CameraController.PanTarget.None;
        Vector3 still = camera.transform.position;
        camera.ExecuteCameraShake();
        session.Do("frames 1");
        Assert.NotEqual(still, camera.transform.position);
        // Once 120 frames have passed the shake is over: no rotation is left and the camera sits
        // within 0.05 of where it started.
        session.Do("frames 120");
        Assert.Equal(Quaternion.identity, camera.transform.rotation);
        Assert.True((still - camera.transform.position).magnitude < 0.05f);
        camera.CurrentTarget = target;
    }

    [Fact]
    public void F_ThePoolBuffersHandsOutAndTakesBack()
    {
        ObjectPool pool = ObjectPool.GetInstance();
        // A type name that is not known gives null and a count of 0, while two Shockwaves are
        // buffered.
        Assert.Null(pool.GetObjectForType("NoSuchThing", false));
        Assert.Equal(0, pool.GetNumObjectsForType("NoSuchThing"));
        Assert.Equal(2, pool.GetNumObjectsForType("Shockwave"));

        // With true the pool only hands out buffered objects, so a third request returns null;
        // with false it makes a new one, named without "(Clone)".
        GameObject a = pool.GetObjectForType("Shockwave", true), b = pool.GetObjectForType("Shockwave", true);
        Assert.True(a.activeSelf && a.transform.parent == null && a.name == "Shockwave");
        Assert.Null(pool.GetObjectForType("Shockwave", true));
        GameObject extra = pool.GetObjectForType("Shockwave", false);
        Assert.Equal("Shockwave", extra.name);

        // Pooling deactivates the object and parents it under ObjectPool, and the next request
        // hands the same object back.
        pool.PoolObject(a);
        Assert.False(a.activeSelf);
        Assert.Equal("ObjectPool", a.transform.parent.name);
        Assert.Same(a, pool.GetObjectForType("Shockwave", true));

        // An object listed in DoNotParent is taken back as it is, and handed out as it is.
        pool.DoNotParent = new[] { pool.objectPrefabs.First(p => p.name == "Shockwave") };
        // The object listed in DoNotParent stays active and without a parent after being pooled.
        pool.PoolObject(b);
        Assert.True(b.activeSelf && b.transform.parent == null);
        // The list is cleared before a and extra go back, so they are pooled the usual way.
        pool.DoNotParent = new GameObject[0];
        foreach (GameObject g in new[] { a, extra }) pool.PoolObject(g);
    }

    [Fact]
    public void FF_AnEnemyHitByTheGroundSmokesThenBurnsThenDies()
    {
        GameObject tank = GameObject.Find("Tank");
        DestructibleEnemy enemy = tank.GetComponent<DestructibleEnemy>();
        Rigidbody2D body = tank.GetComponent<Rigidbody2D>();
        // Land sets the tank 1 unit up and moving down at the given speed, then lets 6 frames run
        // so it hits the ground.
        void Land(float speed)
        {
            tank.transform.position = new Vector3(0f, 1f, 0f);
            body.velocity = new Vector2(0f, -speed);
            session.Do("frames 6");
        }

        // The ground hurts 5 a unit of speed (more after a hang time): about 9 takes a third to two thirds of 100,
        // light damage (light smoke).
        Land(8f);
        Assert.InRange(enemy._hp, 40f, 60f);
        Assert.NotNull(tank.transform.Find("LightSmoke"));
        Assert.Null(tank.transform.Find("HeavySmoke"));
        // Below a third, heavy damage.
        Land(4f);
        // A landing at 4 brings the health into 10 to 30, below a third, and the heavy smoke
        // appears.
        Assert.InRange(enemy._hp, 10f, 30f);
        Assert.NotNull(tank.transform.Find("HeavySmoke"));
        // At 0 it dies and its points go to the score.
        int score = GameLogic.GetInstance().Score;
        Land(10f);
        // One more frame lets the destruction finish; Unity's == reports a destroyed object as
        // null.
        session.Do("frames 1");
        Assert.True(tank == null);
        Assert.True(GameLogic.GetInstance().Score >= score + 1000);
    }

    /// <summary>Runs as a state's Start and asks for another state from inside it.</summary>
    class Probe
    {
        /// <summary>
        /// seen records the state read inside StartState just after a change to InMainMenu was
        /// asked for.
        /// </summary>
        public State seen;

        void StartState()
        {
            UI.currentState = State.InMainMenu;
            seen = UI.currentState;
        }
    }

    [Fact]
    public void G_AStateChangeAskedInsideAStateCallWaitsForItsEnd()
    {
        session.Do("tap PauseButton", "wait 1", "tap Levels", "wait 3");
        Assert.Equal(State.InLevelSelect, UI.currentState);
        Probe probe = new Probe();
        // The probe stands in for InCharacter's handler.
        UI.RegisterState(State.InCharacter, probe);
        session.Do(() => UI.currentState = State.InCharacter);
        // Inside the state call the state still reads InCharacter, and only once the call has
        // ended does the change to InMainMenu take effect.
        Assert.Equal(State.InCharacter, probe.seen);
        Assert.Equal(State.InMainMenu, UI.currentState);
    }

    [Fact]
    public void Z_AreasAreBlocksOfThirtyTwoLevels()
    {
        session.Do("tap Missions", "wait 2");
        Assert.Equal(State.InLevelSelect, UI.currentState);
        // With 32 levels to an area, levels 1 to 32 are area 01 and level_33 is the first of area
        // 02.
        Assert.Contains("Analytics Begin Level {Area=02, Level=level_33}", session.Do(() => UI.MoveForward("level_33")));
    }
}
