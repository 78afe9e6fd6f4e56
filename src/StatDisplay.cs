/*
 * Shows a localized label beside a five-star rating.
 */
using UnityEngine;

public class StatDisplay : MonoBehaviour {

	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;
	public UISprite Star4;
	public UISprite Star5;
	public UILabel Label;
	
	public string LocalizationKey = string.Empty;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void Start(){
		Label.text = Localization.Get (LocalizationKey);
	}
	
	/// <summary>
	/// Star N is full when stars exceeds N-1. For example, stars 3 fills Star1 to Star3 and empties
	/// Star4 and Star5. Zero or a negative value empties every star, and 5 or more fills them all.
	/// </summary>
	public void SetValue(int stars){
		Star1.spriteName = (stars>0)? "star" : "star-empty";
		Star2.spriteName = (stars>1)? "star" : "star-empty";
		Star3.spriteName = (stars>2)? "star" : "star-empty";
		Star4.spriteName = (stars>3)? "star" : "star-empty";
		Star5.spriteName = (stars>4)? "star" : "star-empty";
	}
	
}
