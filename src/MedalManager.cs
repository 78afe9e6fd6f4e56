using UnityEngine;

public class MedalManager : MonoBehaviour
{
	private static MedalManager _instance = null;
	public static MedalManager GetInstance()
	{
		return _instance;
	}
	
	protected void Awake()
	{
		// Only the first instance survives; a duplicate destroys its object.
		if (_instance != null && _instance != this)
		{
            Destroy(this.gameObject);
            return;
		}
		_instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		// Until Start runs, MedalsList holds whatever was assigned before, and SelectMedal needs
		// GameLogic present.
		MedalsList = Medals.Load();
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	public Medals MedalsList;
	
	public void SelectMedal(Medals.MedalInfo info)
	{
		GameLogic.GetInstance().SetBomberType(info.Key);
	}
}
