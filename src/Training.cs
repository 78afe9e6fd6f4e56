/*
 * Runs the bombing tutorial as a state machine over a training screen placed under the HUD. The
 * screen's Forward event moves from Intro to ShowTargets to BeginRun. Once the bomber passes
 * BombReleasePoint, time is frozen in DropBomb until the game's BombDrop event resumes it and
 * starts Chain1. After 2.5 seconds of play, Chain1 freezes time again and shows step 4. Forward
 * then resumes play into Chain3, which reaches Complete 1.5 seconds later.
 */
using UnityEngine;

public class Training : FiniteStateMachine<Training.State>
{
    public enum State
    {
        Idle,
        Intro,
        ShowTargets,
        BeginRun,
        DropBomb,
        Chain1,
        Chain2,
        Chain3,
        Complete
    }

    /// <summary>
    /// Counted in scaled seconds against Time.time, so time spent frozen does not count.
    /// </summary>
    private const float _chain1Duration = 2.5f;
    private const float _chain3Duration = 1.5f;

    public Vector3 CameraPlacement;
    public Vector3 BombReleasePoint;

    private GameObject[] _reticules;

    private ScreenTraining _screenScript;

    private GameObject _screen;

    private float _chain1StartTime;
    private float _chain3StartTime;

    public void SetCamera()
    {
        CameraController cc = Camera.main.GetComponent<CameraController>();
        cc.FocusCameraToPosition(CameraPlacement);
    }
    
	protected override void Start ()
	{
        base.Start();

        GameObject prefab = (GameObject)Resources.Load("UI/Prefabs/Training", typeof(GameObject));
        _screen = NGUITools.AddChild(UIController.GetInstance().HUD.gameObject, prefab);

        _screenScript = _screen.GetComponent<ScreenTraining>();
        // These two subscriptions drive most transitions, and OnDestroy removes both.
        _screenScript.Forward += OnForward;

        GameLogic.GetInstance().BombDrop += OnBombDrop;

        currentState = State.Intro;
	}

    private void OnDestroy()
    {
        _screenScript.Forward -= OnForward;

        GameLogic.GetInstance().BombDrop -= OnBombDrop;

        Destroy(_screen);

        // Frees the training prefab and any other assets left unreferenced once the screen is
        // destroyed.
        Resources.UnloadUnusedAssets();
    }

    private void Intro_Start()
    {
        _screenScript.ShowStep1();
    }

    private void ShowTargets_Start()
    {
        _screenScript.ShowStep2();

        DestructibleEnemy[] dEnemies = FindObjectsOfType<DestructibleEnemy>();

        // One reticule per destructible enemy, centred on the bounds of its child sprite; each
        // fades in 0.5 seconds after the previous one, at 0, 0.5 and 1.0 seconds for three.
        _reticules = new GameObject[dEnemies.Length];

        for (int i = 0; i < dEnemies.Length; i++)
        {
            GameObject reticule = ObjectPool.GetInstance().GetObjectForType("Reticule", false);
            SpriteRenderer sprite = dEnemies[i].GetComponentInChildren<SpriteRenderer>();
            reticule.transform.position = sprite.bounds.center;
            _reticules[i] = reticule;
            _reticules[i].GetComponent<Reticule>().SetTransitionInTime(0.5f * i);
        }
    }

    private void ShowTargets_End()
    {
        for (int i = 0; i < _reticules.Length; i++)
        {
            // Assumes ShowTargets_Start filled _reticules.
            _reticules[i].GetComponent<Reticule>().TransitionOut();
        }
    }

    private void BeginRun_Start()
    {
        _screenScript.HideSteps();
        GameLogic.GetInstance().BeginRun();
    }

    private void BeginRun_Update()
    {
        if (GameLogic.GetInstance().GetBomber().transform.position.x >= BombReleasePoint.x)
        {
            // Freezing time holds the bomber at the release point until the player drops the bomb;
            // CanDropBomb reports this pause.
            Time.timeScale = 0.0f;
            currentState = State.DropBomb;
        }
    }

    private void DropBomb_Start()
    {
        _screenScript.ShowStep3();
    }

    private void Chain1_Start()
    {
        _chain1StartTime = Time.time;
    }

    private void Chain1_Update()
    {
        // Time.time does not advance while timeScale is 0, so this needs 2.5 seconds of unpaused
        // play after entering Chain1.
        if (Time.time >= _chain1StartTime + _chain1Duration)
        {
            Time.timeScale = 0.0f;
            _screenScript.ShowStep4();
            // Chain2 has no update, so it waits for Forward.
            currentState = State.Chain2;
        }
    }

    private void Chain3_Start()
    {
        _chain3StartTime = Time.time;
    }

    private void Chain3_Update()
    {
        if (Time.time >= _chain3StartTime + _chain3Duration)
        {
            currentState = State.Complete;
        }
    }

    private void OnBombDrop()
    {
        // Resumes play after the DropBomb freeze and hides the prompt before the chain reaction
        // runs.
        Time.timeScale = 1.0f;
        _screenScript.HideSteps();

        currentState = State.Chain1;
    }

    private void OnForward()
    {
        switch (currentState)
        {
            case State.Intro:
                currentState = State.ShowTargets;
                _screenScript.ShowStep2();
                break;

            case State.ShowTargets:
                currentState = State.BeginRun;
                break;

            case State.Chain2:
                Time.timeScale = 1.0f;
                _screenScript.HideSteps();
                currentState = State.Chain3;
                break;

            // Complete has no next state; Forward only unfreezes time and hides the steps.
            case State.Complete:
                Time.timeScale = 1.0f;
                _screenScript.HideSteps();
                break;

            default:
                break;
        }
    }

    public bool CanDropBomb()
    {
        // True only while frozen at the release point and while the screen's Tapper is active in
        // the hierarchy.
        return currentState == State.DropBomb && _screenScript.Tapper.gameObject.activeInHierarchy;
    }
}
