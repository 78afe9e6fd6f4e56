using UnityEngine;

public class ScreenLanguage : ScreenBase
{
	public UIGrid Grid;
	public UISprite Scrim;
	
	private GameObject _prefab;
	private GameObject[] _children;
	
	/// <summary>
	/// These three arrays are parallel: a label, a language name and availability at each index.
	/// </summary>
	private string[] _labels = {"ENGLISH", "ESPANOL", "FRANÇAIS", "中国的", "ITALIANO",
		"日本語", "DEUTSCH", "한국의"};
	private static string[] _languages = {"English", "Spanish", "French", "Chinese", "Italian",
			"Japanese", "German", "Korean"};
	private static bool[] _availability = {true, true, true, false, true, false, true, false};
		
	protected override void Start()
	{
		GameObject selected = null;
		
		// Load the prefab.
		_prefab = (GameObject)Resources.Load("UI/Prefabs/LanguageButton", typeof(GameObject));
		
		// Determine how many buttons we need.
		int loc_count = 0;
		for(int i = 0; i < _languages.Length; i++)
		{
			// Only available languages get a button; the loop counts them first to size the array.
			if(_availability[i])
			{
				loc_count++;
			}
		}
		
		// Allocate the space.
		_children = new GameObject[loc_count];
		
		// Initialize them.
		int localIndex = 0;
		for(int i = 0; i < _languages.Length; i++)
		{
			// Shorter names...
			string language = _languages[i];
			bool availability = _availability[i];
			
			if(availability)
			{
				// Cache how many we made
				_children[localIndex] = NGUITools.AddChild(Grid.gameObject, _prefab);
				
				// Set up the language and initialize it
				LanguageButton script = _children[localIndex].GetComponent<LanguageButton>();
				script.SetLanguage(_labels[i], _languages[i]);
				
				// Check if we're toggled...
				if(language == Localization.language)
				{
					selected = script.gameObject;
					script.Check();
				}
				else
				{
					script.Uncheck();
				}

				// Move it
				localIndex++;
			}
		}
		
		// Do the interlocking stuff...
		bool even = true;
		// Buttons form a two-column grid: even i is the left column, odd i the right.
		bool evenAssets = (localIndex % 2) == 0;
		for(int i = 0; i < localIndex; i++)
		{
			// Get the key navigation.
			UIKeyNavigation nav = _children[i].GetComponent<UIKeyNavigation>();
			
			int neighbor = -1;

			// Figure out the up key
			// Go up two units from the current unit, and wrap at each
			// edge of the network.
			neighbor = i - 2;
			// Up from the top row wraps to the bottom row of the same column. Example: with 5
			// buttons, i=0 goes to 4 and i=1 goes to 3.
			if(i < 2)
			{
				if(even && evenAssets)
				{
					neighbor = localIndex - 2;
				}
				else if(even && !evenAssets)
				{
					neighbor = localIndex - 1;
				}
				else if(!even && evenAssets)
				{
					neighbor = localIndex - 1;
				}
				else if(!even && !evenAssets)
				{
					neighbor = localIndex - 2;
				}
			}
			nav.onUp = _children[neighbor].gameObject;
			
			// Go down two units from the current unit, and wrap at each
			// edge of the network.
			neighbor = i + 2;
			// Down from the last two indices wraps to the top of the same column, 0 or 1.
			if(i >= localIndex - 2)
			{
				if(even)
				{
					neighbor = 0;
				}
				else
				{
					neighbor = 1;
				}
			}
			nav.onDown = _children[neighbor].gameObject;
			
			// Figure out left/right
			if(even)
			{
				neighbor = i + 1;
				// Left and right both go to the paired button; a lone left-column button points at
				// itself.
				if(neighbor == localIndex)
				{
					neighbor = i;
				}
			}
			else
			{
				neighbor = i - 1;
				if(neighbor == -1)
				{
					neighbor = 0;
				}
			}
			
			nav.onLeft = _children[neighbor].gameObject;
			nav.onRight = _children[neighbor].gameObject;
			
			// Check the current locale.
			if(_children[i].GetComponent<LanguageButton>().GetLanguage() == Localization.language)
			{
				UICamera.selectedObject = nav.gameObject;
			}
			
			even = !even;
		}
		
		// Set the default hover.
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			UICamera.hoveredObject = selected;
		}
		
		// Be noble
		base.Start();
	}
	
	private void Update()
	{
		
	}
	
	protected override void OnDestroy()
	{
		_children = null;
		_prefab = null;

		base.OnDestroy();
	}
	
	public void ActionSelect(GameObject source)
	{
		// Unselect everyone else in the group
		foreach(GameObject child in _children)
		{
			if(child != null)
			{
				LanguageButton button = child.GetComponent<LanguageButton>();
				if(button == null)
				{
					Debug.LogError("Unable to find the LanguageButton script!");
				}
				
				// If the button component is missing, the error is logged and then this call
				// throws.
				button.Uncheck();
			}
		}
		
		// Mark the current one checked
		LanguageButton currButton = source.GetComponent<LanguageButton>();
		currButton.Check();

		Debug.Log("Set the language to " + currButton.GetLanguage());
		// The button's stored language name is applied, not its display label.
		Localization.language = currButton.GetLanguage();
	}
	
	public static string ValidateLanguage(string language)
	{
		for(int i = 0; i < _languages.Length; i++)
		{
			if(language == _languages[i] && _availability[i])
			{
				return language;
			}
		}

		// Unknown or unavailable languages fall back to the first entry, English.
		return _languages[0];
	}
}
