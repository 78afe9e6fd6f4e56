/*
 * Runs one level of a bombing game as a state machine. ResetLevel takes a LevelData, spawns the
 * bomber, sets up the camera and enters Tutorial or WaitingForGo. BeginRun moves to Attacking,
 * where DropBomb releases at most one bomb per run. ViewingResult waits for the camera to settle,
 * then either starts another run or enters LevelCooldown, which cashes in unused bombs and finally
 * opens the results screen. Score, bomb index and run count are shared across these states, and
 * every bomb-count check uses the first run's loadout length.
 */
using UnityEngine;
using TORVONO;

public class GameLogic : FiniteStateMachine<GameLogic.State> {
	public enum State {
		Idle,
		Tutorial,
		WaitingForGo,
		Attacking,
		ViewingResult,
		LevelCooldown,
		Stopped
	}
	
	/// <summary>
	/// Added to the score for each bomb still unused when a won level reaches cooldown.
	/// </summary>
	const int		_bonusPointsPerBomb = 10000;
	const	string	_bomberDefault		= "Bomber";
    public GameObject oAtomic;

	/// <summary>
	/// Single live instance; Awake destroys any later duplicate's GameObject, so the first one
	/// stays.
	/// </summary>
	private static GameLogic	_instance				= null;
	private Bomber				_bomber					= null;
	private CameraController	_cameraController		= null;
	/// <summary>
	/// _resultTimer is how long ViewingResult waits once the camera has no targets; _resultTimeEnd
	/// is the deadline computed from it.
	/// </summary>
	private float				_resultTimer 			= 2.0f;
	private float				_resultTimeEnd			= 0.0f;
	/// <summary>
	/// Cooldown tick lengths: GetCooldownTime returns _cooldownCountTimer between cash-ins while
	/// _currentRun is zero or more, and _cooldownLastTimer once it is -1.
	/// </summary>
	private float				_cooldownCountTimer 	= 0.5f;
	private float				_cooldownLastTimer		= 1.5f;
	private float				_cooldownTimeEnd		= 0.0f;
	private string				_curLevel				= "";
	/// <summary>
	/// _reactionTimeFudge widens the left boundary in CalculateBoundaries; _fastForwardDelay is the
	/// number of seconds after a drop before fast-forward is offered; _dropDelay is the minimum
	/// time after a run starts before DropBomb may release.
	/// </summary>
	private const float			_reactionTimeFudge		= 0.5f;
	private const float			_fastForwardDelay		= 4.0f;
	private const float			_dropDelay				= 0.1f;
	private LevelData			_levelData				= null;
	private string				_curLevelLabel			= "";
	/// <summary>
	/// Resources name under LevelObjects/ for the bomber prefab; Awake replaces it with the
	/// BomberType PlayerPrefs entry when one exists.
	/// </summary>
	private string				_bomberPrefab			= _bomberDefault;
	
	private ScreenHUD		myHud					= null;
	private GameObject		myHudGo					= null;
	private GameObject		_bomberCameraTarget		= null;
	/// <summary>
	/// Counts runs within the level from 0; LevelCooldown_Update sets it to -1 to mark that all
	/// bombs have been cashed in.
	/// </summary>
	private int				_currentRun				= 0;
	/// <summary>
	/// Bombs used so far, advanced by drops and cash-ins; comparing it with the first run's loadout
	/// length decides when ammo is out.
	/// </summary>
	private int				_currentBombIndex		= 0;
	private int				_score					= 0;
	private Vector3			_leftBoundary			= Vector3.zero;
	private Vector3			_rightBoundary			= Vector3.zero;
	private float			_bombDropTime			= 0.0f;
	private bool			_fastForwardEnabled		= false;
	private float			_startRunTime			= 0.0f;
	private bool			_atomic					= false;

	/// <summary>
	/// Raised by DropBomb after each successful drop.
	/// </summary>
	public System.Action BombDrop;

	/// <summary>
	/// True once this run's bomb is out; it blocks further drops and ends Attacking.
	/// </summary>
	private bool			_bombDropped			= false;

	/// <summary>
	/// Scores for one, two and three stars, filled by CalculateStarThresholds; allocated in Awake,
	/// so it is null before that.
	/// </summary>
	private	int[]			_starThresholds;

	//-------------------------------------------------------------------
	// Protected
	//-------------------------------------------------------------------
	protected GameLogic() {
	}
	
	//-------------------------------------------------------------------
	// Properties
	//-------------------------------------------------------------------
	public int Score {
		get { return _score; }
	}
	public string CurrentLevel {
		get { return _curLevel; }
	}
	public string CurrentLevelLabel {
		get { return _curLevelLabel; }
		set { _curLevelLabel = value; }
	}
	/// <summary>
	/// These read through _levelData, so they fail until ResetLevel has set it.
	/// </summary>
	public Vector3 StartPoint {
		get { return _levelData.StartPoint.transform.position; }
	}
	public Vector3 EndPoint {
		get { return _levelData.EndPoint.transform.position; }
	}
	public float Floor {
		get { return _levelData.LevelFloor.transform.position.y; }
	}
	public Vector3 LeftBoundary {
		get { return _leftBoundary; }
	}
	public Vector3 RightBoundary {
		get { return _rightBoundary; }
	}
	public Bomber GetBomber() {
		return _bomber;
	}
	
	public bool IsTutorial() {
		return (_levelData.Tutorial != null);
	}
	public bool IsAtomic {
		get {return _atomic; }
		set { _atomic = value; }
	}
	public bool BombDropped {
		get { return _bombDropped; }
	}

	public static GameLogic GetInstance() {
		return _instance;
	}

	public int [] StarThresholds
	{
		get {	return _starThresholds;}
	}
	
	//-------------------------------------------------------------------
	// MonoBehavior
	//-------------------------------------------------------------------
	protected void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;

		_starThresholds = new int[3];

		// A stored bomber choice, written by SetBomberType, survives across sessions.
		if (PlayerPrefs.HasKey("BomberType"))
		{
			_bomberPrefab = PlayerPrefs.GetString("BomberType");
		}
	}
	//-------------------------------------------------------------------
	public CameraController GetCameraController() {
		return _cameraController;
	}
	//-------------------------------------------------------------------
	public void SetHUD(GameObject theHud) {
		myHudGo	= theHud;
		myHud	= myHudGo.GetComponent<ScreenHUD>();
	}
	//-------------------------------------------------------------------
	protected override void Start() {
		currentState = State.Idle;
	}
	
	//-------------------------------------------------------------------
	public void LoadLevel(string level) {
		_curLevel = level;

		// Stores the name for the analytics and replay metadata, then loads the scene; nothing
		// else about the level is reset here.
		UnityEngine.SceneManagement.SceneManager.LoadScene(level);

	}
	
	//-------------------------------------------------------------------
	public void BeginLevel() {
		// Clears the run counter, score, drop flag and style points, then Stop puts the machine in
		// Stopped with timeScale 1 before the begin-level event is logged with UIController's area
		// ID.
		_currentRun = 0;
		_score		= 0;
		_bombDropped = false;
		if (myHud != null) {
			myHud.Reset();
			myHud.SetScore(_score);
		}
		StylePointsManager.GetInstance().Reset();
		Stop();

		DaldaviaAnalytics.onBeginLevel(UIController.GetInstance().GetAreaId(), _curLevel);
	}
	//-------------------------------------------------------------------
	public bool OutOfAmmo() {
		// Without level data there is nothing to drop, so this reports out of ammo; otherwise, for
		// example, a 3-bomb first loadout with index 3 gives true.
		if (_levelData != null) {
			return (_currentBombIndex >= _levelData.Runs[0].Loadout.Length);
		}
		return true;
	}
	//-------------------------------------------------------------------
	private void Tutorial_Start() {
		// this function runs at the start of the tutorial state
		myHud.HideForTutorial();
		// Parks the bomber off to the left at x = -50 and disables it until a run begins.
		Vector3 initialPosition = _bomber.transform.position;
		initialPosition.x = -50.0f;
		_bomber.transform.position = initialPosition;
		_bomber.enabled = false;
		_bombDropped = false;
		_fastForwardEnabled = false;
		_cameraController.CurrentTarget = CameraController.PanTarget.Overview;

		// Load up the first run
		if (_currentRun == 0) {
			_bomber.AssignLoad(_levelData.Runs[_currentRun].Loadout);
			_currentBombIndex = 0;
			if (myHud != null) {
				myHud.SetLoadout(_levelData.Runs[_currentRun].Loadout);
			}
		}
	}
	public void LoadAtomic()
	{
		// Overwrites the first run's loadout in the level data with a single atomic bomb, restarts
		// at run 0 and shows the briefing for it; the change stays in _levelData.
		GameObject[] newLoad = {oAtomic};
		
		_currentRun = 0;
		_levelData.Runs[_currentRun].Loadout = newLoad;
		_bomber.AssignLoad(_levelData.Runs[_currentRun].Loadout);
		_currentBombIndex = 0;
		myHud.SetLoadout(newLoad);
		
		UIController.GetInstance().LoadMissionBriefing(_levelData.Runs[_currentRun].Loadout[0], myHud.OnBriefingClose);
		
	}
	//-------------------------------------------------------------------
	private void WaitingForGo_Start() {
		// this function runs at the start of the waitingForGo state
		Vector3 initialPosition = _bomber.transform.position;
		initialPosition.x = -50.0f;
		_bomber.transform.position = initialPosition;
		_bomber.enabled = false;
		_bombDropped = false;
		_fastForwardEnabled = false;
		_cameraController.CurrentTarget = CameraController.PanTarget.Overview;

		// Load up the first run
		if (_currentRun == 0)
		{
				_bomber.AssignLoad(_levelData.Runs[_currentRun].Loadout);
				_currentBombIndex = 0;
				if (myHud != null)
				{
						myHud.SetLoadout(_levelData.Runs[_currentRun].Loadout);
				}
		
				// The briefing shows the first bomb of the loadout, and myHud.OnBriefingClose is
				// passed as its close callback.
				UIController.GetInstance().LoadMissionBriefing(_levelData.Runs[_currentRun].Loadout[0],myHud.OnBriefingClose);
		}

		if (myHud != null) {
			myHud.OnReadyForRun();
			myHud.ShowFastForward(false);
		}

		// Each wait begins at normal speed, whatever timeScale the previous run left.
		Time.timeScale = 1.0f;
	}
	//-------------------------------------------------------------------
	private void WaitingForGo_Update() {
		_bomber.DoUpdate(false, false);
		// Pressing B starts the run directly.
		if (Input.GetKeyDown(KeyCode.B)) {
			BeginRun();
		}
	}
	//-------------------------------------------------------------------
	private void Attacking_Start() {
		// this function runs at the start of the attacking state
		_bomber.enabled = true;
		// The camera switches from the overview to following the bomber, and _startRunTime opens
		// the _dropDelay window.
		_bomberCameraTarget = _bomber.GetComponentInChildren<CameraTarget>().gameObject;
		_cameraController.ClearTargets();
		_cameraController.SetPlayerBomber(_bomberCameraTarget);
		_cameraController.CurrentTarget = CameraController.PanTarget.Bomber;
		_startRunTime = Time.time;
	}
	//-------------------------------------------------------------------
	private void Attacking_Update() {
		// this function runs every frame in the attacking state
		_bomber.DoUpdate(true, true);
	
		// Determine when the attacking state is over
		if (_bombDropped || (_bomber.transform.position.x > _levelData.EndPoint.position.x)) {
			currentState = State.ViewingResult;
		}
	}
	//-------------------------------------------------------------------
	private void ViewingResult_Start() {
		// this function runs at the start of the viewingResult state
		_bomber.EndRun();
		_resultTimeEnd = Time.time + _resultTimer;
	}
	//-------------------------------------------------------------------
	private void ViewingResult_Update() {
		// this function runs every frame in the viewingResult state
		_bomber.DoUpdate(false, true);

		// While the camera still tracks any target, the deadline keeps moving, so the 2-second
		// _resultTimer wait counts only from when the last target is gone.
		if (_cameraController.NumTargets != 0) {
			// Hang out until it is time to move on
			_resultTimeEnd = Time.time + _resultTimer;
		} else {
			if ((Time.time > _resultTimeEnd) && (_cameraController.NumTargets == 0)) {
				// The level ends when no enemies remain or the bomb count reaches the first run's
				// loadout length; otherwise another run starts. For example, with a 3-bomb
				// loadout, index 1 and enemies left, the machine returns to WaitingForGo with
				// _currentRun 1.
				if ((NumEnemiesLeft() == 0) || (_currentBombIndex >= _levelData.Runs[0].Loadout.Length)) {// Take out all the enemies if atomic
					// In an atomic level, every remaining DestructibleEnemy is exploded at this
					// point.
					if (_atomic)
					{
						DestructibleEnemy[] enemies = FindObjectsOfType<DestructibleEnemy>();
						for (int i=0;i<enemies.Length;++i)
						{
							enemies[i].Explode ();
						}
					}
                    
					// Go to the next state
					if (_currentRun == 0) {
						// One-and-done style is awarded on the first run when at most one bomb was
						// used and no enemies remain, or whenever the level is atomic.
						if (((_currentBombIndex <= 1) && (NumEnemiesLeft() == 0)) || _atomic) {	// There was only one bomb used
							StylePointsManager.GetInstance().TriggerStyle(StylePointsManager.StyleType.ONE_AND_DONE, 0, Vector3.zero);
						}
					}
                    
					if (NumEnemiesLeft() == 0) {
						myHud.MissionCompleted(true);
					} else {
						myHud.MissionCompleted(false);
					}
					
					currentState = State.LevelCooldown;
					// The first cooldown tick lasts 0.5 seconds, because _currentRun is not yet
					// -1.
					_cooldownTimeEnd = Time.time + GetCooldownTime();
				} else {
					// Start the next run
					_currentRun++;
					currentState = State.WaitingForGo;
				}
			}
		}
		// Fast-forward is offered once 4 seconds have passed since the last drop, once per wait,
		// and never in tutorial levels; Tutorial_Start and WaitingForGo_Start clear the flag
		// again.
		if ((Time.time >= _bombDropTime + _fastForwardDelay) && (_fastForwardEnabled == false) && (_levelData.Tutorial == null)) {
			_fastForwardEnabled = true;
			myHud.ShowFastForward(true);
		}
	}
	//-------------------------------------------------------------------
	private void LevelCooldown_Start() {
		// this function runs at the start of the levelCooldown state
		_cameraController.CurrentTarget = CameraController.PanTarget.FreeFloat;
		// Completion analytics fire only on a win; bombs left is the first run's loadout length
		// minus the bombs used.
		if (NumEnemiesLeft() == 0) {
			DaldaviaAnalytics.onLevelComplete(UIController.GetInstance().GetAreaId(), _curLevel, _score, _levelData.Runs[0].Loadout.Length - _currentBombIndex);
		}
	}
	//-------------------------------------------------------------------
	private void LevelCooldown_Update() {
		// this function runs every frame in the levelCooldown state
		if (Time.time >= _cooldownTimeEnd) {
			// After a win, each tick cashes in one unused bomb. With a 3-bomb loadout and 1 bomb
			// used, 0.5-second ticks add 10000 at index 1 and at index 2. The next tick sets
			// _currentRun to -1, and after the 1.5-second last tick the else branch ends the
			// level. A loss reaches the else branch on the first tick.
			if (_currentRun >= 0 && NumEnemiesLeft() == 0) {
				// If you won AND have more bombs to cash in
				if (_currentBombIndex < _levelData.Runs[0].Loadout.Length) {
					myHud.CashInBomb(_bonusPointsPerBomb, _currentBombIndex);
					_score += _bonusPointsPerBomb;
					myHud.SetScore(_score);
					_currentBombIndex++;
				} else if (_currentBombIndex >= _levelData.Runs[0].Loadout.Length) {
					_currentRun = -1;
				}
			} else {
				_cameraController.CurrentTarget = CameraController.PanTarget.None;
				
				// Stops the machine, closes the replay with the level name and final score, then
				// moves the UI to the results screen.
				Stop();
				ReplayManager.GetInstance().StopRecording();
				ReplayManager.GetInstance().SetMetaData(_curLevel, Score);
				UIController.GetInstance().MoveForward("results");
			}
			
			_cooldownTimeEnd = Time.time + GetCooldownTime();
		}
	}
	//-------------------------------------------------------------------
	public void BeginRun() {
		// Ignored outside WaitingForGo and Tutorial, so repeated calls during a run have no
		// effect.
		if ((currentState == State.WaitingForGo) || (currentState == State.Tutorial)) {
			_bomber.SetStartPosition(_levelData.StartPoint.position);
			currentState = State.Attacking;
			if (myHud != null) {
				myHud.OnBeginRun();
			}
		}
	}
	//-------------------------------------------------------------------
	public void ResetLevel(LevelData ld) {
		// _levelData must be set before CalculateStarThresholds reads ThreeStarScore; the
		// thresholds also count the DestructibleEnemy objects present at this moment.
		_atomic = false;

		_levelData = ld;

		CalculateStarThresholds();

		// Reset replay buffers
		ReplayManager.GetInstance().StopRecording();
		ReplayManager.GetInstance().StartRecording();

		// Reset HUD
		if (myHud != null) {
			myHud.Reset();
			myHud.SetScore(_score);
		}

		// Reset Bomber
		GameObject bomberObject = Instantiate(Resources.Load("LevelObjects/" + _bomberPrefab, typeof(GameObject)), ld.StartPoint.position, Quaternion.identity) as GameObject;
		_bomber = bomberObject.GetComponent<Bomber>();
		_bomberCameraTarget = _bomber.GetComponentInChildren<CameraTarget>().gameObject;
		_bomber.transform.position = Vector3.zero;

		// Reset Camera
		_cameraController = Camera.main.GetComponent<CameraController>();
		_cameraController.ClearTargets();
		_cameraController.SetPlayerBomber(_bomberCameraTarget);
		// Insets the start and end x passed to SetExtents by the bomber sprite's bounds max x.
		float offset = _bomber.GetComponent<SpriteRenderer>().sprite.bounds.max.x;
		_cameraController.SetExtents(_levelData.StartPoint.transform.position.x + offset, _levelData.EndPoint.transform.position.x - offset, _levelData.LevelFloor.transform.position.y);
		// Go to the tutorial state or the waiting for go state
		if (_levelData.Tutorial != null) {
			currentState = State.Tutorial;
			_cameraController.SetToNeutral();
			_levelData.Tutorial.GetComponent<Training>().SetCamera();
		} else {
			currentState = State.WaitingForGo;
			_cameraController.SetToNeutral();
		}

		// Both run after the start state is chosen: boundaries come from _levelData, and the pool
		// check comes from the scene's current enemies.
		CalculateBoundaries();
		VerifyObjectPools();
	}
	//-------------------------------------------------------------------
	public void Cleanup() {
		// Returns to ObjectPool every scene object whose name it recognises as pooled.
		GameObject[] obsoleteObjects = GameObject.FindObjectsOfType<GameObject>();
		for (int i = 0; i < obsoleteObjects.Length; i++) {
			if (ObjectPool.GetInstance().IsPooled(obsoleteObjects[i].name)) {
				ObjectPool.GetInstance().PoolObject(obsoleteObjects[i].gameObject);
			}
		}
	}
	//-------------------------------------------------------------------
	public void Stop() {
		if (_cameraController != null) {
			_cameraController.CurrentTarget = CameraController.PanTarget.None;
		}
		Time.timeScale = 1.0f;
		currentState = State.Stopped;
	}
	//-------------------------------------------------------------------
	public void IncrementScore(int points) {
		_score += points;
		myHud.SetScore(_score);
	}
	//-------------------------------------------------------------------
	public bool DropBomb() {
		// Drop bomb if drops are allowed
		if ((_levelData.Tutorial != null) && (_levelData.Tutorial.GetComponent<Training>().CanDropBomb() == false)) {
			return false;
		}
		// A drop needs no bomb out yet this run, a bomber, and at least 0.1 seconds since
		// Attacking began; the index, flag and event advance only if the bomber actually released
		// a bomb.
		if ((_bombDropped == false) && (_bomber != null) && (Time.time >= _startRunTime + _dropDelay)) {
			if (_bomber.DropBomb()) {
				_currentBombIndex++;
				_bombDropped = true;
				_bombDropTime = Time.time;
				
				if(BombDrop != null)
				{
					BombDrop();
				}

				return true;
			}
		}
		return false;
	}
	//-------------------------------------------------------------------
	public int NumEnemiesLeft() {
		// Scans the whole scene on every call, including from per-frame states.
		DestructibleEnemy[] enemyList = FindObjectsOfType<DestructibleEnemy>();
		return enemyList.Length;
	}
	
	//-------------------------------------------------------------------
	private void CalculateStarThresholds()
	{
		// Example: enemies worth 5000 in total set one star to 5000; a ThreeStarScore of 6000 is
		// below 7000, so it is raised to 7000; two stars is then (5000 + 7000) / 2 = 6000.
		int oneStarScore = 0;
		DestructibleEnemy[] enemyList = FindObjectsOfType<DestructibleEnemy>();
		for (int i = 0; i < enemyList.Length; i++) {
			oneStarScore += enemyList[i].Score;
		}
		_starThresholds[0] = oneStarScore;
		_starThresholds[2] = _levelData.ThreeStarScore;

		if (_starThresholds[2] < (_starThresholds[0] + 2000))
		{
			Debug.LogWarning("Three star threshold lower than one star - adjust the level data");
			_starThresholds[2] = _starThresholds[0] + 2000;
		}

		_starThresholds[1] = (_starThresholds[0] + _starThresholds[2])/2;

	}
	
	//-------------------------------------------------------------------
	private void CalculateBoundaries() {
		_leftBoundary = _levelData.StartPoint.transform.position;
		_rightBoundary = _levelData.EndPoint.transform.position;
		
		float dropHeight = _levelData.StartPoint.transform.position.y - _levelData.LevelFloor.transform.position.y;
		// dropTime is sqrt(height / g). For a height of 19.62 and gravity of -9.81, this gives
		// sqrt(2) ≈ 1.414, and the left boundary lands at start.x + 7 × (1.414 + 0.5) ≈ start.x +
		// 13.4.
		float dropTime = dropHeight / -Physics.gravity.y;
		dropTime = Mathf.Sqrt(dropTime);
		
		_leftBoundary.x = _levelData.StartPoint.transform.position.x + ((7.0f*(dropTime+_reactionTimeFudge)));
	}

	//-------------------------------------------------------------------
	private void VerifyObjectPools() {
		int enemyCount = NumEnemiesLeft();
		// Compares the enemy count with the pool sizes of three effect types and logs the size
		// each pool would need.
		if (enemyCount > ObjectPool.GetInstance().GetNumObjectsForType("EnemyExplosion")) {
			Debug.LogError("POOL VALIDATION FAILED: increase EnemyExplosion pool to " + enemyCount);
		}
		if (enemyCount > ObjectPool.GetInstance().GetNumObjectsForType("LightSmoke")) {
			Debug.LogError("POOL VALIDATION FAILED: increase LightSmoke pool to " + enemyCount);
		}
		if (enemyCount > ObjectPool.GetInstance().GetNumObjectsForType("HeavySmoke")) {
			Debug.LogError("POOL VALIDATION FAILED: increase HeavySmoke pool to " + enemyCount);
		}
	}
	
	
	//-------------------------------------------------------------------
	public void ResetBomberType()
	{
		SetBomberType(_bomberDefault);
	}
	
	//-------------------------------------------------------------------
	public void SetBomberType(string type)
	{
		// Persists the choice so that Awake restores it next session; it takes effect at the next
		// ResetLevel, which spawns the bomber.
		_bomberPrefab = type;
		PlayerPrefs.SetString("BomberType",_bomberPrefab);
		PlayerPrefs.Save();
	}
	
	//-------------------------------------------------------------------
	public bool IsBomberType(string type)
	{
		return (type == _bomberPrefab);
	}
	
	//-------------------------------------------------------------------
	private float GetCooldownTime() {
		if (_currentRun >= 0) {
			return (_cooldownCountTimer);
		}
		return _cooldownLastTimer;
	}
}
