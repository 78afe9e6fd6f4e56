/*
 * Holds a level's setup: the run loadouts, start, end and floor markers, a three-star score and a
 * tutorial object. On Start it passes itself to the GameLogic singleton, when one exists, to reset
 * the level; in the editor it draws the markers as gizmos.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
	/// <summary>
	/// Counts the Runs array, so there is no separate count to keep in step.
	/// </summary>
	public int NumRuns { get { return Runs.Length; } }
	public LoadoutList[] Runs;
	public Transform StartPoint;
	public Transform EndPoint;
	public Transform LevelFloor;
	public int ThreeStarScore = 10000;
	public GameObject Tutorial;
	
	void Start()
	{
        if (GameLogic.GetInstance() != null)
        {
            GameLogic.GetInstance().ResetLevel(this);
        }
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	void OnDrawGizmos()
	{
		if (StartPoint != null && EndPoint != null)
		{
			Gizmos.color = Color.green;
			// The green tick spans 10 units above and below the start, e.g. start y 2 draws from
			// -8 to 12, at z 0.
			Gizmos.DrawLine(new Vector3(StartPoint.transform.position.x, StartPoint.transform.position.y - 10, 0), new Vector3(StartPoint.transform.position.x, StartPoint.transform.position.y + 10, 0));
			Gizmos.DrawLine(StartPoint.transform.position, new Vector3(EndPoint.transform.position.x, StartPoint.transform.position.y, 0));
			
			Gizmos.color = Color.red;
			// The red tick uses the end's x but the start's y, so it sits on the start's
			// horizontal line.
			Gizmos.DrawLine(new Vector3(EndPoint.transform.position.x, StartPoint.transform.position.y - 10, 0), new Vector3(EndPoint.transform.position.x, StartPoint.transform.position.y + 10, 0));
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(new Vector3(StartPoint.transform.position.x, LevelFloor.transform.position.y, 0), new Vector3(EndPoint.transform.position.x, LevelFloor.transform.position.y, 0));
            
            if (GameLogic.GetInstance() != null)
            {
                Vector3 LeftBoundary = GameLogic.GetInstance().LeftBoundary;
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(new Vector3(LeftBoundary.x, LeftBoundary.y - 10, 0), new Vector3(LeftBoundary.x, LeftBoundary.y + 10, 0));
            }
		}
	}
}
