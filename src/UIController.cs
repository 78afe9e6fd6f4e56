/*
 * Runs the game's front end as one state machine over the State enum, with the first instance kept
 * by Awake and returned by GetInstance. MoveForward and MoveBackward choose the next state from
 * the current state and a target string, and transitions are made by assigning currentState; the
 * state-named _Start, _Update and _End methods hold each state's screen work. Screens are
 * Resources prefabs added under RootPanel, popups under PopupPanel, and each loader keeps prefab
 * and instance so its unloader can destroy and release them. Level moves run through scrim fades,
 * whose stored callback EndFade later invokes; stateAfterLoading holds where an unload lands.
 */
using UnityEngine;

using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

public class UIController : FiniteStateMachine<UIController.State>
{
    /// <summary>
    /// Every screen or phase the front end can be in. Invalid is the empty value of the _lastBranch
    /// slot, and PopBranch returns it when nothing was pushed.
    /// </summary>
    public enum State
    {
        InBoot,
        InIntro,
        InTitle,
        InMainMenu,
        InLevelSelect,
        
        InLoadGame,
        InGame,
        InPause,
        InPauseOptions,
        InPauseLanguage,
        InUnloadGame,

        InLoadVictory,
        InVictory,
        
        InOptions,
        InLanguage,
        InCredits, 
        
        InCharacter,

        InResults,
        InGacha,
        InCollection,
        
        Invalid
    };
    
    public const int NumSampleLevels = 5;
    
    // ==================== Static Variables ====================

    private const string IntroKey = "IntroDone";

    /// <summary>
    /// Set by the first Awake to run; GetInstance returns null before that.
    /// </summary>
    private static UIController _instance = null;
    /// <summary>
    /// Signature of the work to run when a scrim fade finishes; FadeToBlack and FadeFromBlack store
    /// it and EndFade invokes it once.
    /// </summary>
    public delegate void FadeCallback();

    // ==================== Private Variables ====================

    private FadeCallback            fadeCallback = null;
    /// <summary>
    /// Where InUnloadGame_Start and FadeIsOverGoToMenu send the machine after an unload.
    /// InResults_Update also reads it, and a value of InGame there means a replay is pending.
    /// </summary>
    private State                   stateAfterLoading;

    /// <summary>
    /// Level name taken from the MoveForward target in level select; LoadGame loads it and
    /// GetAreaId parses its numeric suffix.
    /// </summary>
    private string nextLevel;
    /// <summary>
    /// Copied from nextLevel at the same moment; LoadVictory compares it against the two level
    /// names that have a victory scene.
    /// </summary>
    public string lastLevelPlayed;

    private Camera                  _gameCamera = null;
    private UICamera                _UICamera = null;
    /// <summary>
    /// Parent for full screens, the HUD and the background. PopupPanel is the parent for popups,
    /// tutorials, the briefing, MTX and rating screens, which keeps those apart from the screens
    /// under RootPanel.
    /// </summary>
    public UIPanel                  RootPanel = null;
    public UIPanel                  PopupPanel = null;
    /// <summary>
    /// Found by name in Start. Its opacity and fading state gate several transitions, and level
    /// select expects it fully opaque (opacity 1) before a level loads.
    /// </summary>
    ScreenScrim                     Scrim = null;

    UILabel                         Loading = null;

    // So the game can keep track of current screens.
    GameObject                      BackgroundPrefab = null;
    GameObject                      BackgroundScreen = null;

    GameObject                      HUDPrefab = null;
    GameObject                      HUDScreen = null;

    /// <summary>
    /// The one tracked full screen. LoadScreen replaces both references, so each state's _Start
    /// load is paired with an UnloadScreen in its _End before the next screen is loaded.
    /// </summary>
    GameObject CurrentPrefab = null;
    GameObject CurrentScreen = null;
    
    /// <summary>
    /// Shared by LoadPopup and LoadTutorial, so only the most recent of those two is tracked and
    /// can be unloaded.
    /// </summary>
    GameObject                      PopupPrefab = null;
    GameObject                      PopupScreen = null;  
    
    GameObject                      MissionBriefPopupPrefab = null;
    GameObject                      MissionBriefPopupScreen = null;  

    GameObject                      MTXPrefab = null;
    GameObject                      MTXScreen = null;

    GameObject                      RateThisAppPrefab = null;
    GameObject                      RateThisAppScreen = null;

    /// <summary>
    /// Set true only by InPause_Start; cleared by InPause_End, InUnloadGame_Start, StartGame and
    /// DismissTutorial. Read through InPause().
    /// </summary>
    private bool                    _isPaused = false;

    /// <summary>
    /// One-shot input block set from outside: myCustomInput reports input as off for one poll and
    /// then clears the flag.
    /// </summary>
    public bool                     stopAllInputs = false;

    /// <summary>
    /// Single slot for the state to return to from a branching screen; Invalid means the slot is
    /// empty.
    /// </summary>
    private State _lastBranch = State.Invalid;
    
    // ==================== Unity Overrides ====================

    protected UIController() 
    { 

    }

    // Returns the singleton instance of this game controller.
    public static UIController GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// A second controller destroys its own GameObject and returns before the assignment below, so
    /// the first instance stays the singleton.
    /// </summary>
    protected void Awake()
    {
        // see if there is another instance of this GameObject killing self if yes
        if(_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    public UICamera GetUICamera()
    {
        return _UICamera;
    }

    /// <summary>
    /// Reads the ScreenHUD component off the live HUD. HUDScreen is null before LoadHUD and after
    /// UnloadHUD, and reading this property then throws NullReferenceException.
    /// </summary>
    public ScreenHUD HUD
    {
        get
        {
            return HUDScreen.GetComponent<ScreenHUD>();
        }
    }
    
    /// <summary>
    /// Installed as the UI camera's custom input hook in Start. Input is on only when no one-shot
    /// stop is pending and InputManager allows it; a pending stop makes this call return false and
    /// is cleared, so the next call depends on InputManager alone.
    /// </summary>
    public bool myCustomInput()
    {
        bool enabled = !stopAllInputs && InputManager.InputEnabled();
        if (stopAllInputs)
        {
            stopAllInputs = false;
        }
        return enabled;
    }
    
    protected override void Start()
    {
        base.Start();
        UICamera.onCustomInput = myCustomInput;

        // Find a few things that we're going to need.

        GameObject screen = GameObject.Find("Scrim");   
        // Scene objects are looked up by exact GameObject name ('Scrim', 'Main Camera', 'UI
        // Camera'). GameObject.Find returns null when a name is absent, and calling GetComponent
        // on that result throws, so renaming any of them stops Start here.
        Scrim = screen.GetComponent<ScreenScrim>();
        Scrim.SetToOpaque(false);
        
        screen = GameObject.Find("Main Camera");    
        _gameCamera = screen.GetComponent<Camera>();

        if (_gameCamera == null)
        {
            Debug.LogError("Cannot find the game camera!");
        }

        screen = GameObject.Find("UI Camera");     
        _UICamera = screen.GetComponent<UICamera>();

        if (_UICamera == null)
        {
            Debug.LogError("Cannot find the UI camera!");
        }

        // Multi-touch stays off in menus; InGame_Start turns it on and InGame_End turns it off
        // again.
        _UICamera.allowMultiTouch = false;

        Prime31.PlayGameServices.setWelcomeBackToastSettings(Prime31.GPGToastPlacement.Top, 0);
        Prime31.PlayGameServices.setAchievementToastSettings(Prime31.GPGToastPlacement.Top, 0);

        // Sign-in is only attempted when not already signed in, and both result handlers are
        // registered before SignIn is called so either outcome reaches them.
        if (!Prime31.PlayGameServices.isSignedIn())
        {
            Prime31.GPGManager.authenticationFailedEvent += onAuthenticationFailed;
            Prime31.GPGManager.authenticationSucceededEvent += onAuthenticationSucceeded;
            AchievementsAndLeaderboards.SignIn(false);
        }

        DaldaviaAnalytics.StartSession();

        // InBoot is the first state; InBoot_Update then calls MoveForward, which chooses the intro
        // or the title.
        currentState = State.InBoot;
    }

    /// <summary>
    /// Either handler removes both subscriptions, so only the first sign-in result is handled.
    /// </summary>
    private void onAuthenticationFailed(string error)
    {
        Debug.LogWarning("Authentication failed: " + error);
        Prime31.GPGManager.authenticationFailedEvent -= onAuthenticationFailed;
        Prime31.GPGManager.authenticationSucceededEvent -= onAuthenticationSucceeded;
    }

    private void onAuthenticationSucceeded(string message)
    {
        Debug.Log("Authentication succeeded: " + message);
        Prime31.GPGManager.authenticationFailedEvent -= onAuthenticationFailed;
        Prime31.GPGManager.authenticationSucceededEvent -= onAuthenticationSucceeded;
    }

	
	// ==================== Iventory ====================

     public bool IsMissionBriefingShowing()
    {
        // The prefab reference is set by LoadMissionBriefing and cleared by UnloadMissionBriefing,
        // so a non-null value means a briefing has been loaded and not yet unloaded.
        return MissionBriefPopupPrefab != null;
    }

	// ==================== Menu Management ====================

    public string GetAreaId()
    {
        // Groups levels into areas of 32 by the number after the last underscore in nextLevel. For
        // 'level_32', (32-1)/32 = 0, plus 1, formatted "D2" as '01'; for 'level_33', 32/32 = 1,
        // plus 1, gives '02'. A number of 0 or below skips the division and also yields '01'.
        // Int32.Parse throws FormatException when the suffix is not an integer.
        string s = nextLevel.Substring(nextLevel.LastIndexOf('_') + 1);
        int levelNumber = System.Int32.Parse(s);
        int area = 0;
        if (levelNumber > 0)
            area = (levelNumber - 1) / 32;
        area++;
        return area.ToString("D2");
    }


	// ==================== L/U custom scene ====================

    private void LoadGame()
    {
        // Stops whatever level is running before loading nextLevel, then begins it, loads or
        // reuses the HUD and runs the tutorial hook for the level.
        GameLogic.GetInstance().Stop();

        GameLogic.GetInstance().LoadLevel(nextLevel);
        
        GameLogic.GetInstance().BeginLevel();

        LoadHUD();
        LoadTutorialPopupForLevel();
    }
    
    private void LoadVictory()
    {
        GameLogic.GetInstance().Stop();
        
        // Only these two level names load a victory scene; for any other lastLevelPlayed the level
        // is stopped and no scene is loaded.
        if (lastLevelPlayed == "level_32")
        {
            UnitySceneManager.LoadScene("victory_relishtonia");
        }
        else if (lastLevelPlayed == "level_64")
        {
            UnitySceneManager.LoadScene("victory_krautsbourg");
        }
    }

    public void ClearSkybox()
    {
        // Camera.main is looked up again on each use; the material is cleared only when the main
        // camera carries a Skybox component.
        if (Camera.main.GetComponent<Skybox>() != null)
        {
            Camera.main.GetComponent<Skybox>().material = null;
        }
    }


	// ==================== Fade stuff ====================

    public void FadeToBlack(FadeCallback callback, bool showText = true)
    {
        // Replaces any pending callback, so only the latest fade's callback runs when EndFade is
        // called.
        fadeCallback = callback;
        Scrim.FadeToBlack(showText);
    }

    // ====================

    public void FadeFromBlack(FadeCallback callback)
    {
        fadeCallback = callback;
        Scrim.FadeFromBlack();
    }

    // ====================

    public void EndFade()
    {
        // The field is cleared before the callback runs, so a callback that starts another fade
        // can store its new callback without it being wiped afterwards. A null callback does
        // nothing.
        FadeCallback cb = fadeCallback;
        fadeCallback = null;
        cb?.Invoke();        
    }


	// ==================== FadeOver Callbacks ====================
	
    private void FadeIsOverWeAreInGame()
    {
        currentState = State.InGame;
    }

    // ====================
    
    private void FadeIsOverGoToMenu()
    {
        // Each caller in MoveForward and MoveBackward sets stateAfterLoading to InLevelSelect
        // before starting the fade that ends here.
        currentState = stateAfterLoading;
    }

    // ====================

    private void FadeIsOverWeAreInVictory()
    {
        currentState = State.InVictory;
    }

    // ==================== InBoot ====================

    private void InBoot_Start()
    {
        // The background loaded here stays through the menus until InLoadGame_Start or
        // InLoadVictory_Start unloads it; InUnloadGame_Start loads it again.
        SoundManager.PlayMusic();
        LoadBackground("Background");
    }

    // ====================

    private void InBoot_Update()
    {
        // MoveForward from InBoot ignores its target, so null is passed. MoveForward disables
        // input, and InBoot_End turns it back on.
        MoveForward(null);
    }
    
    // ====================

    private void InBoot_End()
    {
        InputManager.EnableInputs();
    }

    // ==================== InTitle ====================

    private void InTitle_Start()
    {
        ClearSkybox();
        // Menu states follow one pattern: load the screen prefab by name and call EnableInputs
        // again after MoveForward or MoveBackward disabled input; the matching _End unloads the
        // screen.
        LoadScreen("Title");
        InputManager.EnableInputs();
        SoundManager.PlayMusic();
    }
    
    // ====================

    private void InTitle_End()
    {
        UnloadScreen();
    }

    // ==================== InIntro ====================

    private void InIntro_Start()
    {
        LoadScreen("Intro");
        InputManager.EnableInputs();
    }
    
    // ====================

    private void InIntro_End()
    {
        UnloadScreen();
    }

    // ==================== InMainMenu ====================

    private void InMainMenu_Start()
    {
        LoadScreen("Main Menu");
        InputManager.EnableInputs();
        SoundManager.PlayMusic();
    }
    
    // ====================

    private void InMainMenu_End()
    {
        UnloadScreen();
    }
    
    
    // ==================== InLevelSelect ====================

    private void InLevelSelect_Start()
    {
        LoadScreen("Mission Select");
        InputManager.EnableInputs();
    }

    // ====================    

    private void InLevelSelect_End()
    {
        UnloadScreen();
    }
    
    // ==================== InLoadGame ========================
    
    private void InLoadGame_Start()
    {
        
        // The level and HUD are loaded and the menu background removed before the fade from black
        // starts; FadeIsOverWeAreInGame moves to InGame once EndFade runs. Menu music stops here
        // and InUnloadGame_End restarts it.
        LoadGame();

        UnloadBackground();
        
        FadeFromBlack(FadeIsOverWeAreInGame);

        SoundManager.StopMusic();
    }
    
    // ====================
    
    private void InLoadGame_Update()
    {
        
    }
    
    // ====================
    
    private void InLoadGame_End()
    {
               
    }
    
    
    // ==================== LoadVictory ========================
    
    private void InLoadVictory_Start()
    {
        // Same sequence as loading a level, with the victory scene loaded instead and
        // FadeIsOverWeAreInVictory finishing the move.
        LoadVictory();
        
        UnloadBackground();
        
        FadeFromBlack(FadeIsOverWeAreInVictory);
    }
    
    
    // ==================== InVictory ========================

    private void InVictory_Start()
    {
        // Only input is restored; both MoveForward and MoveBackward from InVictory return to level
        // select through the unload path.
        InputManager.EnableInputs();
    }
    
    // ==================== UnloadGame ========================
    
    private void InUnloadGame_Start()
    {
        // Tears the level down in order: stop game logic, clear the pause flag, destroy the HUD,
        // replace the scene with 'Blank', begin game logic again, drop the last screen and restore
        // the menu background. The state then jumps straight to stateAfterLoading.
        GameLogic.GetInstance().Stop();

        _isPaused = false;

        UnloadHUD();

        UnitySceneManager.LoadScene("Blank");

        GameLogic.GetInstance().BeginLevel();
        
        UnloadScreen();

        LoadBackground("Background");

        currentState = stateAfterLoading;
    }
    
    // ====================
    
    private void InUnloadGame_Update()
    {
    }
    
    // ====================
    
    private void InUnloadGame_End()
    {
        // Music returns here because InLoadGame_Start stopped it.
        SoundManager.PlayMusic();
    }
    
    // ==================== StartGame ====================
    
    private void StartGame()
    {
        _isPaused = false;

    }

    private void LoadTutorialPopupForLevel()
    {
    }

    private void InGame_Start()
    {
        // Multi-touch is on only while playing; InGame_End switches it off.
        _UICamera.allowMultiTouch = true;

        InputManager.EnableInputs();
    }
    
    // ====================
    
    private void InGame_Update()
    {
        // Once the scrim has settled fully opaque, MoveForward is called with an empty target. The
        // InGame case matches neither 'results' nor 'pause' for it, so the state stays InGame and
        // the call's effect is disabling input.
        if (Scrim.IsFading() == false && Scrim.GetOpacity() == 1)
        {
             MoveForward("");
        }
    }
    
    // ====================
    
    private void InGame_End()
    {
        _UICamera.allowMultiTouch = false;
    }


    // ==================== InPause ====================

    private void InPause_Start()
    {
        // Time.timeScale 0 freezes scaled time while paused; InPause_End sets it back to 1.0.
        _isPaused = true;

        Time.timeScale = 0;

        LoadScreen("Pause");

        InputManager.EnableInputs();
    }

    // ====================

    private void InPause_End()
    {
        _isPaused = false;

        Time.timeScale = 1.0f;

        UnloadScreen();
    }

    // ==================== InPauseOptions ====================

    private void InPauseOptions_Start()
    {
        LoadScreen("Options Screen");
        InputManager.EnableInputs();
    }
    
    // ====================

    private void InPauseOptions_End()
    {
        UnloadScreen();
    }
    
    // ==================== InPauseLanguage ====================

    private void InPauseLanguage_Start()
    {
        LoadScreen("Language Screen");
        InputManager.EnableInputs();
    }

    // ====================

    private void InPauseLanguage_End()
    {
        UnloadScreen();
    }
    // ==================== InResults ====================

    private void InResults_Start()
    {
        // The HUD is hidden rather than destroyed, so a replay can show it again through ShowHUD
        // in InResults_Update.
        LoadScreen("Results");
        InputManager.EnableInputs();
        HideHUD();
    }

    // ====================

    private void InResults_Update()
    {
        // Preload the replay if we're going to need it.
        if (Scrim.IsFading() == false && Scrim.GetOpacity() == 1.0f && stateAfterLoading == State.InGame)
        {
            // LoadGame stops the current level, loads nextLevel again and begins it; nextLevel
            // still holds the level chosen in level select, so the replay restarts that level.
            LoadGame();
        }
        // This block runs after the block above, which has already loaded the game. The results
        // screen is then removed, the HUD is shown and the state moves to InGame directly, with no
        // InLoadGame step and no fade-in callback.
        if (Scrim.IsFading() == false && Scrim.GetOpacity() == 1.0f)
        {
            UnloadScreen();
            ShowHUD();
            StartGame();
            LoadTutorialPopupForLevel();
            currentState = State.InGame;
        }

    }

    // ====================

    private void InResults_End()
    {
        UnloadScreen();
    }

    // ==================== InGacha ====================

    private void InGacha_Start()
    {
        // The HUD is hidden first, as on the results screen, so it does not show under the gacha
        // screen.
        HideHUD();
        LoadScreen("Gacha Screen");
        InputManager.EnableInputs();
    }

    // ====================

    private void InGacha_Update()
    {
    }

    // ====================

    private void InGacha_End()
    {
        UnloadScreen();
    }

    // ==================== InCollection ====================

    private void InCollection_Start()
    {
        LoadScreen("Collection");
        InputManager.EnableInputs();
    }
    
    // ====================

    private void InCollection_Update()
    {
    } 

    // ====================

    private void InCollection_End()
    {
        UnloadScreen();
    }

    // ==================== InCharacter ====================

    private void InCharacter_Start()
    {
        LoadScreen("Character Screen");
        InputManager.EnableInputs();
    }

    // ====================

    private void InCharacter_Update()
    {
    }

    // ====================
    
    private void InCharacter_End()
    {
        UnloadScreen();
    }

    // ==================== InOptions ====================

    private void InOptions_Start()
    {
        LoadScreen("Options");
        InputManager.EnableInputs();
    }

    // ====================

    private void InOptions_Update()
    {
    }
    
    // ====================

    private void InOptions_End()
    {
        UnloadScreen();
    }

    // ==================== InLanguage ====================

    private void InLanguage_Start()
    {
        LoadScreen("Language");
        InputManager.EnableInputs();
    }

    // ====================

    private void InLanguage_Update()
    {
    }

    // ====================
    
    private void InLanguage_End()
    {
        UnloadScreen();
    }

    // ==================== InCredits ====================

    private void InCredits_Start()
    {
        LoadScreen("Credits");
        InputManager.EnableInputs();

    }

    // ====================

    private void InCredits_Update()
    {
    }
    
    // ====================

    private void InCredits_End()
    {
        UnloadScreen();
    }

    // ==================== Screen Helpers ====================

    void AnchorScreenToRoot(GameObject screen, UIPanel root)
    {
        // Only prefabs whose root has a UIWidget are anchored to the panel's transform; others
        // keep the layout from their prefab.
        UIWidget widget = screen.GetComponent<UIWidget>();

        if (widget != null)
        {
            widget.SetAnchor(root.transform);
        }
    }

    // ==================== HUD ====================

    private void LoadHUD()
    {
        // The HUD is created once and reused across replays; every call still hands it to
        // GameLogic and activates it.
        if (HUDScreen == null)
        {
            HUDPrefab = (GameObject)Resources.Load("UI/Prefabs/HUD", typeof(GameObject));
            HUDScreen = NGUITools.AddChild(RootPanel.gameObject, HUDPrefab);

            AnchorScreenToRoot(HUDScreen, RootPanel);
        }
        
        GameLogic.GetInstance().SetHUD(HUDScreen);
        ShowHUD();
    }

    // ====================

    private void UnloadHUD()
    {
        // Both references are cleared so a later LoadHUD builds a fresh HUD and UnloadUnusedAssets
        // can release the prefab.
        Destroy(HUDScreen);
        HUDScreen = null;
        HUDPrefab = null;
        
        Resources.UnloadUnusedAssets();
    }

    private void ShowHUD()
    {
        if (HUDScreen != null)
        {
            HUDScreen.SetActive(true);
        }
    }

    private void HideHUD()
    {
        if (HUDScreen != null)
        {
            HUDScreen.SetActive(false);
        }
    }

    // ==================== Screen Functions ====================
    
    void LoadScreen(string prefab)
    {        
        // Prefab names resolve under Resources/UI/Prefabs; Resources.Load returns null when no
        // prefab has that name.
        CurrentPrefab = (GameObject)Resources.Load("UI/Prefabs/" + prefab, typeof(GameObject));
        CurrentScreen = NGUITools.AddChild(RootPanel.gameObject, CurrentPrefab);

        AnchorScreenToRoot(CurrentScreen, RootPanel);
    }
    
    void UnloadScreen()
    {
        Destroy(CurrentScreen);
        // The prefab reference is dropped before UnloadUnusedAssets so this controller no longer
        // holds the loaded prefab.
        CurrentPrefab = null;
        
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Fills in the popup's title, message, button labels and type, then its callback. The popup
    /// uses the PopupPrefab and PopupScreen slots that LoadTutorial also uses.
    /// </summary>
    public void LoadPopup(string title, string message, string yes, string no, GenPop.Type type, GenPop.GenPopCallback callback)
    {
        PopupPrefab = (GameObject)Resources.Load("UI/Prefabs/GenPop", typeof(GameObject));
        PopupScreen = NGUITools.AddChild(PopupPanel.gameObject, PopupPrefab);

        AnchorScreenToRoot(PopupScreen, PopupPanel);                

        GenPop popup = PopupScreen.GetComponent<GenPop>();
        popup.SetPopup(title, message, yes, no, type);
        popup.SetCallback(callback);
    }
    
    public void UnloadPopup()
    {
        Destroy(PopupScreen);
        PopupPrefab = null;
        
        Resources.UnloadUnusedAssets();
    }

    public void LoadMissionBriefing(GameObject ammo, MissionBriefing.MissionBriefingCallback callback)
    {
        MissionBriefPopupPrefab = (GameObject)Resources.Load("UI/Prefabs/Mission Briefing", typeof(GameObject));
        MissionBriefPopupScreen = NGUITools.AddChild(PopupPanel.gameObject, MissionBriefPopupPrefab);

        AnchorScreenToRoot(MissionBriefPopupScreen, PopupPanel);                

        MissionBriefing popup = MissionBriefPopupScreen.GetComponent<MissionBriefing>();
        // The ammo object is handed to the briefing before its callback is set.
        popup.SetPopup(ammo);
        popup.SetCallback(callback);
    }
    
    public void UnloadMissionBriefing()
    {
        Destroy(MissionBriefPopupScreen);
        MissionBriefPopupPrefab = null;
        
        Resources.UnloadUnusedAssets();
    }

    public void LoadMTX(string item)
    {
        MTXPrefab = (GameObject)Resources.Load("UI/Prefabs/MTX", typeof(GameObject));
        MTXScreen = NGUITools.AddChild(PopupPanel.gameObject, MTXPrefab);

        AnchorScreenToRoot(MTXScreen, PopupPanel);                
    }
    
    public void UnloadMTX()
    {
        Destroy(MTXScreen);
        MTXPrefab = null;
        
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The tutorial argument is the prefab name under UI/Prefabs; the result shares the popup slots
    /// with LoadPopup.
    /// </summary>
    public void LoadTutorial(string tutorial)
    {
        PopupPrefab = (GameObject)Resources.Load("UI/Prefabs/" + tutorial, typeof(GameObject));
        PopupScreen = NGUITools.AddChild(PopupPanel.gameObject, PopupPrefab);

        AnchorScreenToRoot(PopupScreen, PopupPanel);   
    }
    
    public void UnloadTutorial()
    {
        Destroy(PopupScreen);
        PopupPrefab = null;
                
        Resources.UnloadUnusedAssets();
        
        // Unloading a tutorial also clears the pause flag through DismissTutorial.
        DismissTutorial();
    }

    // ==================== Backgrounds ====================
    
    public void LoadBackground(string background)
    {
        BackgroundPrefab = (GameObject)Resources.Load("UI/Prefabs/" + background, typeof(GameObject));
        BackgroundScreen = NGUITools.AddChild(RootPanel.gameObject, BackgroundPrefab);
        
        AnchorScreenToRoot(BackgroundScreen, RootPanel);                
    }

    public void UnloadBackground()
    {
        Destroy(BackgroundScreen);
        BackgroundPrefab = null;
        
        Resources.UnloadUnusedAssets();
    }


    public void LoadRateThisApp()
    {
        // Freezes scaled time while the prompt is open; UnloadRateThisApp sets timeScale to 1
        // whatever it was before.
        Time.timeScale = 0;

        RateThisAppPrefab = (GameObject)Resources.Load("UI/Prefabs/RateThisApp", typeof(GameObject));
        RateThisAppScreen = NGUITools.AddChild(PopupPanel.gameObject, RateThisAppPrefab);

        AnchorScreenToRoot(RateThisAppScreen, PopupPanel);
    }

    public void UnloadRateThisApp()
    {
        Time.timeScale = 1f;

        Destroy(RateThisAppScreen);
        RateThisAppPrefab = null;

        Resources.UnloadUnusedAssets();
    }


    // Mark where the game was before moving off to a branch so braching screens can take the user back to where they were.
    public void Mark()
    {
        // Unlike PushBranch, Mark overwrites the slot with no check, and it is public so other
        // code can record the return point before opening a branching screen.
        _lastBranch = currentState;
    }

    // ==================== Query State ====================
    public bool InGame()
    {
        return currentState == State.InGame;
    }

    public bool InPause()
    {
        return _isPaused;
    }

    // ==================== Branching ====================

    // Note: each screen can support a few different states. Because of this, don't assume any transition in/out of a state.

    // NOTE - SUPPORTS ONE BRANCH AND ONLY ONE BRANCH!
    private void PushBranch()
    {
        // A second push logs an error but still overwrites the slot, so the earlier return point
        // is lost.
        if (_lastBranch != State.Invalid)
        {
            Debug.LogError("Cannot push more than one branch! The game will not know where to return when coming back.");
        }

        _lastBranch = currentState;
    }

    private State PopBranch()
    {
        // With nothing pushed it logs and returns Invalid, which MoveBackward then assigns as the
        // current state. The slot is emptied either way, so the next PushBranch starts clean.
        State returnBranch = _lastBranch;

        if (returnBranch == State.Invalid)
        {
            Debug.LogError("No branch to pop!");
        }

        _lastBranch = State.Invalid; // Now invalid.

        return returnBranch;
    }

    // ==================== State Machine ====================
    public void MoveForward(string whereTo)
    {
        // Disable input while we process this move command.
        InputManager.DisableInputs();

        // The _Start methods of the states entered below call EnableInputs again. A state with no
        // case here falls to default, logs an error and leaves input disabled.
        switch (currentState)
        {
            // -----------------------------------------------------------------
            case State.InBoot:
            
                // IsIntroDone reads the saved flag with a default of 0, so a first run goes to the
                // intro; later boots fade from black with no callback straight to the title.
                if (!IsIntroDone())
                {
                    currentState = State.InIntro;                   
                }
                else
                {
                    FadeFromBlack(null);
                    currentState = State.InTitle;
                }
                break;
            // -----------------------------------------------------------------
            case State.InTitle:
            
                currentState = State.InMainMenu;
                
                break;
            // -----------------------------------------------------------------
            case State.InMainMenu:
                    
                // Targets other than these three leave the main menu in place with input disabled.
                if (whereTo == "options")
                {
                    currentState = State.InOptions;
                }
                else if (whereTo == "missions")
                {
                    currentState = State.InLevelSelect;
                }
                else if (whereTo == "collection")
                {
                    currentState = State.InCollection;
                }
                break;
            // -----------------------------------------------------------------
            case State.InLevelSelect:

                // Here whereTo is the level name, such as 'level_33'. The opacity check only logs,
                // and the move to InLoadGame goes ahead either way.
                if (Scrim.GetOpacity() != 1.0f)
                {
                    Debug.LogError("Transitioning to game without a loading screen!");
                }

                nextLevel = whereTo;
                lastLevelPlayed = nextLevel;

                currentState = State.InLoadGame;
                break;
            // -----------------------------------------------------------------
            case State.InUnloadGame:
                currentState = stateAfterLoading;
                break;
            // -----------------------------------------------------------------
            case State.InGame:

                // 'results' and 'pause' are the only targets from play; anything else, including
                // the empty target from InGame_Update, leaves the state unchanged.
                if (whereTo == "results")
                {
                    currentState = State.InResults;
                }
                else if (whereTo == "pause")
                {
                    currentState = State.InPause;
                }

                break;
            // -----------------------------------------------------------------
            case State.InPause:

                // Cleanup runs before the target is checked, so it runs for every target here,
                // including 'options'.
                GameLogic.GetInstance().Cleanup();

                if (whereTo == "level")
                {
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InUnloadGame;
                    // The state is assigned before the fade starts; FadeIsOverGoToMenu applies
                    // stateAfterLoading again when EndFade runs.
                    FadeFromBlack(new FadeCallback(FadeIsOverGoToMenu));
                }
                else if (whereTo == "replay")
                {
                    // Replay marks InGame as the landing state and reloads nextLevel through
                    // InLoadGame.
                    stateAfterLoading = State.InGame;
                    currentState = State.InLoadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverWeAreInGame));
                }
                else if (whereTo == "options")
                {
                    currentState = State.InPauseOptions;
                }
                break;
            // -----------------------------------------------------------------            
            case State.InPauseOptions:
                if (whereTo == "language")
                {
                    currentState = State.InPauseLanguage;
                }
                break;
            // -----------------------------------------------------------------
            case State.InResults:

                // 'level' and 'next' both return to level select; 'victory' loads a victory scene
                // and keeps level select as the later landing state; 'replay' reloads the same
                // level.
                GameLogic.GetInstance().Cleanup();
                if (whereTo == "level")
                {
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InUnloadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverGoToMenu));
                }
                else if (whereTo == "next")
                {
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InUnloadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverGoToMenu));
                }
                else if (whereTo == "victory")
                {
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InLoadVictory;
                    FadeFromBlack(new FadeCallback(FadeIsOverWeAreInVictory));
                }
                else if (whereTo == "replay")
                {
                    stateAfterLoading = State.InGame;
                    currentState = State.InLoadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverWeAreInGame));
                }
                   break;
            // ----------------------------------------------------------------- 
            case State.InVictory:
                    // Any target from victory returns to level select through the unload path.
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InUnloadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverGoToMenu));
                   break;
           // -----------------------------------------------------------------
             case State.InOptions:

                 if (whereTo == "language")
                {
                    currentState = State.InLanguage;
                }
                else if (whereTo == "credits")
                {
                    PushBranch(); // This screen is used for two things (viewing other maps, and showing credits).
                    // PushBranch has recorded InOptions, so MoveBackward from credits pops back to
                    // options.
                    currentState = State.InCredits;
                }
                else if (whereTo == "intro")
                {
                    // Backing out of an intro started here lands on the title, not options,
                    // because MoveBackward from InIntro always goes to InTitle.
                    currentState = State.InIntro;
                }
                break;
            // ----------------------------------------------------------------- 
            default:
                Debug.LogError("Invalid move forward from " + currentState.ToString());
                break;
        }        
    }

    // NOTE: backing out of the game room goes back to the Level Select!
    public void MoveBackward()
    {
        InputManager.DisableInputs();

        // Most backward moves step one screen up the menu tree. States without a case, such as
        // InGame or InTitle, log an error and leave input disabled.
        switch (currentState)
        {
            // -----------------------------------------------------------------
            case State.InIntro:
                    // Skipping the intro fades from black with no callback and shows the title.
                    FadeFromBlack(null);
                    currentState = State.InTitle;
                     break;
            // -----------------------------------------------------------------
            case State.InMainMenu:
                    currentState = State.InTitle;
                    break;
            // -----------------------------------------------------------------
            case State.InLevelSelect:
                    currentState = State.InMainMenu;
                    break;
            // -----------------------------------------------------------------
            case State.InOptions:
                    currentState = State.InMainMenu;
                    break;
            // -----------------------------------------------------------------
            case State.InCharacter:
                    // Returns to the state saved by PushBranch or Mark; with none saved the
                    // machine lands on Invalid.
                    currentState = PopBranch();
                    break;
            // -----------------------------------------------------------------            
            case State.InLanguage:
                    currentState = State.InOptions;
                    break;
            // -----------------------------------------------------------------
            case State.InCredits:
                    currentState = PopBranch();
                    break;
            // -----------------------------------------------------------------
            case State.InPause:
                    // Unpausing returns straight to InGame with no fade.
                    currentState = State.InGame;
                    break;
            // -----------------------------------------------------------------
            case State.InPauseOptions:
                    currentState = State.InPause;
                    break;
            // -----------------------------------------------------------------
            case State.InPauseLanguage:
                    currentState = State.InPauseOptions;
                    break;
            // -----------------------------------------------------------------
            case State.InCollection:
                    currentState = State.InMainMenu;
                    break;
            // -----------------------------------------------------------------
            case State.InResults:
                    // Backing out of results matches MoveForward's 'level' target: clean up,
                    // unload and land on level select.
                    GameLogic.GetInstance().Cleanup();
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InUnloadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverGoToMenu));
                    break;
              // -----------------------------------------------------------------
            case State.InVictory:
                    stateAfterLoading = State.InLevelSelect;
                    currentState = State.InUnloadGame;
                    FadeFromBlack(new FadeCallback(FadeIsOverGoToMenu));
                    break;
            // -----------------------------------------------------------------
            default:
                Debug.LogError("Invalid move backward from " + currentState.ToString());
                break;
        }
    }

    // ==================== Helpers ====================

    public void DismissTutorial()
    {
        // Clears only the pause flag; time scale and state are left as they are.
        _isPaused = false;
    }
    
    public Vector2 TransformScreenPositionToUIScreenPosition(Vector2 screenPos)
    {
        // The Vector2 widens to a Vector3 with z = 0, which ScreenToWorldPoint reads as distance
        // from the UI camera; the z of the result is dropped on return as a Vector2.
        return _UICamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
    }
    
    public Vector3 TransformGameWorldPositionToUIScreenPosition(Vector3 worldPos)
    {
        // The world point becomes pixels through the game camera, and z is zeroed so the UI camera
        // unprojects it at zero depth. An object drawn at pixel (400, 300) therefore maps to the
        // UI-space point the UI camera shows at pixel (400, 300).
        Vector3 screenPos = _gameCamera.WorldToScreenPoint(worldPos);
        screenPos.z = 0;
        return _UICamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
    }

    public Vector3 TransformUIScreenPositionToWorldPosition(Vector3 screenPos)
    {
        // The UI point becomes pixels whose z is its depth from the UI camera, and the game camera
        // reuses that z as its own distance when unprojecting.
        Vector3 uiScreenPos = _UICamera.GetComponent<Camera>().WorldToScreenPoint(screenPos);

        return _gameCamera.ScreenToWorldPoint(uiScreenPos);
    }

    public void SetIntro(bool done)
    {
        // Stored as 1 or 0 because PlayerPrefs holds ints, not bools.
        int val = done ? 1 : 0;
        PlayerPrefs.SetInt(IntroKey, val);        
    }

    public bool IsIntroDone()
    {
        // A missing key reads as 0, so this is false until SetIntro(true) has run; any value other
        // than 1 counts as not done.
        int val = PlayerPrefs.GetInt(IntroKey, 0);
        return val == 1;
    }

}
