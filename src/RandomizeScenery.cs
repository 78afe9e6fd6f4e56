using UnityEngine;

public class RandomizeScenery : MonoBehaviour
{
	public GameObject[] Choices;
	
	// Use this for initialization
	void Start ()
	{
		// The int overload of Random.Range excludes the max, so every index in Choices is
		// reachable.
		int chosen = Random.Range(0, Choices.Length);
		GameObject choice = Instantiate(Choices[chosen]);
		choice.transform.parent = this.transform;
		choice.transform.localPosition = Vector3.zero;
		// The scale is reset after parenting so the child doesn't inherit a compensating scale.
		choice.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
