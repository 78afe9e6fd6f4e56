/*
 * Runs the victory scene: it stops game logic, frees the camera, adds the victory screen under the
 * UI root and plays music. Each frame it drives every bomber and calls EndRun once when a bomber
 * passes the level end point, and it shows the victory text once, delayForText seconds after
 * start. Destroying it removes the screen and unloads unused assets.
 */
using UnityEngine;

public class Victory : MonoBehaviour
{
	public Bomber[] bombers;
	public string victoryText;
	
	private GameObject _screen;
	private ScreenVictory _screenScript;
	public float delayForText = 10f;
	private bool _textShown;
	
	private bool[] _planesDone;
	
	private float _showTextTime;
	
	void Start ()
	{
		_textShown = false;
		
		GameLogic.GetInstance().Stop();
		
		GameLogic.GetInstance().GetCameraController().CurrentTarget = CameraController.PanTarget.None;
		
		_planesDone = new bool[bombers.Length];
		
		for (int i = 0; i < bombers.Length; ++i)
		{
			bombers[i].SetStartPosition(bombers[i].transform.position);
			_planesDone[i] = false;
		}
		
		GameObject screenPrefab = Resources.Load("UI/Prefabs/Victory", typeof(GameObject)) as GameObject;
        _screen = NGUITools.AddChild(UIController.GetInstance().RootPanel.gameObject, screenPrefab);
		_screenScript = _screen.GetComponent<ScreenVictory>();
		
		_showTextTime = Time.time + delayForText;
		
		SoundManager.PlayMusic();
	}
	
	void Update ()
	{
		for (int i = 0; i < bombers.Length; ++i)
		{
			bombers[i].DoUpdate(false, true);

			if (bombers[i].transform.position.x >= GameLogic.GetInstance().EndPoint.x)
		   	{
			   	// Bombers past the end keep updating, but _planesDone makes EndRun fire only once
			   	// for each.
			   	if (!_planesDone[i])
			   	{
			   		bombers[i].EndRun();
			   		_planesDone[i] = true;
			   	}
			}
		}
		
		if (Time.time >= _showTextTime && !_textShown)
		{
			_screenScript.ShowText(victoryText);
			_textShown = true;
		}
	}
	
	void OnDestroy()
	{
		//Blow away our screen and anything else that might remain
		Destroy(_screen);
		Resources.UnloadUnusedAssets();
	}
}
