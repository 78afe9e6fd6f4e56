using UnityEngine;

public class ScreenMain : ScreenBase
{
	public UIWidget oMissions;
	public UIWidget oCollections;
	public UIWidget oOptions;

	public UIWidget oMissionsPoster;
	public UIWidget oCollectionsPoster;
	public UIWidget oOptionsPoster;
	
	private GameObject _lastSelected;
	
	/// <summary>
	/// Handlers are added in Awake and removed in OnDestroy, so each screen instance is added once.
	/// </summary>
	protected override void Awake()
	{
		// Track UI selection changes.
		UICamera.onSelect += OnSelectionChanged;
		UICamera.onHover += OnHover;
		
		// Track control changes
		InputManager.controlChangedEvent += OnControlChanged;
	}

	protected override void Start()
	{
		// Set the selection.
		UIController.State lastState = UIController.GetInstance().lastState;
		// The menu item for the screen the player came back from gets focus; anything else
		// defaults to missions.
		switch(lastState)
		{
		case UIController.State.InCollection:
			_lastSelected = oCollections.gameObject;
			break;
		case UIController.State.InOptions:
			_lastSelected = oOptions.gameObject;
			break;
		default:
			_lastSelected = oMissions.gameObject;
			break;
		}
		
		// Set the hover for the controller.
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			UICamera.hoveredObject = _lastSelected;
		}
		
		// Call the base Start function
		base.Start();
	}
	
	private void Update()
	{
	}

	public void ActionMissions()
	{
		MoveForward("missions");
	}
	
	public void ActionMissionsPoster()
	{
		SoundManager.PlaySfxById(SoundManager.Sfx.SELECT);
		ActionMissions();
	}
	
	public void ActionCollection()
	{
		MoveForward("collection");
	}
	
	public void ActionCollectionPoster()
	{
		SoundManager.PlaySfxById(SoundManager.Sfx.SELECT);
		ActionCollection();
	}
	
	public void ActionOptions()
	{
		MoveForward("options");
	}
	
	public void ActionOptionsPoster()
	{
		SoundManager.PlaySfxById(SoundManager.Sfx.SELECT);
		ActionOptions();
	}
	
	protected override void OnDestroy()
	{
		// Destroy our camera events
		UICamera.onSelect -= OnSelectionChanged;
		UICamera.onHover -= OnHover;
		InputManager.controlChangedEvent -= OnControlChanged;
		
		base.OnDestroy();
	}
	
	private void OnHover(GameObject go, bool state)
	{
		if(state)
		{
			// A hover counts as a selection, so mouse hovers also update what the controller
			// returns to.
			OnSelectionChanged(go, state);
		}
	}
	
	private void OnSelectionChanged(GameObject go, bool state)
	{
		// Remember, if the state is false, the object is NULL, so just record
		// the state if we have a new object.
		if(go != null && go.GetComponent<UIKeyNavigation>() != null)
		{
			// Only navigable objects are remembered; deselect events pass null and are ignored.
			_lastSelected = go;
		}
	}
	
	private void OnControlChanged(UICamera.ControlScheme newScheme)
	{
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			// When switching to a controller, the last item the player touched is selected again.
			UICamera.selectedObject = _lastSelected;
		}
	}
}
