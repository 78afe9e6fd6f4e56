/*
 * Builds the collection screen's medal strip. Populate loads plane and sausage data, adds sausage
 * medals and then plane medals under the scroll view, and wires controller navigation between
 * their buttons. Planes fill two-row columns to the right of the sausages. Each medal gets a
 * rising totalIndex, so the medals slide up in turn. The medals call HideAllPlanes and
 * ShowAllPlanes around their popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenCollection : ScreenBase {
	
	public UIScrollView oScrollView;
	public GameObject oPlanePrefab;
	public GameObject oSausagePrefab;
	
	/// <summary>
	/// Sausage medals take the first slots and shown planes follow; slots for skipped dev-only
	/// planes stay null at the end.
	/// </summary>
	private GameObject[] Medals;
	
	private bool primed;
	
	// Use this for initialization
	protected override void Start () {		
		primed = false;
		Populate();
		base.Start();
	}
	
	/// <summary>
	/// With a controller, the view centres on the first medal once and keeps UICenterOnChild on;
	/// with other schemes it is switched off.
	/// </summary>
	void Update () {
		if(InputManager.GetInstance() != null) {
			if(UICamera.currentScheme == UICamera.ControlScheme.Controller) {
				if(!primed) {
					Center(Medals[0].gameObject);
					primed = true;
				}
			
				if(oScrollView.GetComponent<UICenterOnChild>().isActiveAndEnabled == false)  {
					oScrollView.GetComponent<UICenterOnChild>().enabled = true;
	
				}
			} else {
				if(oScrollView.GetComponent<UICenterOnChild>().isActiveAndEnabled == true)  {
				oScrollView.GetComponent<UICenterOnChild>().enabled = false;
				}
			}
		}
	}
	
	void Populate() {
		Planes plane = Planes.Load();
		Planes.PlaneInfo[] planeList = plane.List;
		
		Sausages atomic = Sausages.Load();
		Sausages.SausageInfo[] sausageList = atomic.List;
		
		Vector3 position = Vector3.zero;
		
		// The staggered totalIndex, counting from 2 across both sausages and planes.
		int count = 2;
		
		int length = planeList.Length;
		
		int numberPlanes = length;
		
		int numberSausages = sausageList.Length;
		
		Medals = new GameObject[numberPlanes + numberSausages];
		
		float targetY = 466;
		
		// generate a single sausage placeholder to begin with
		position.x = -((numberSausages + (numberPlanes / 2.0f)) * 200.0f);
		// The starting x uses the full plane count. With one sausage and four planes it is -600:
		// the sausage sits at -600, planes 0 and 1 at -200, and planes 2 and 3 at 200.
		position.y = -Screen.height;
		for(int i = 0; i < numberSausages; ++i) {
			Medals[i] = NGUITools.AddChild(oScrollView.gameObject, oSausagePrefab);
			Medals[i].transform.localPosition = position;		
			position.x += 400;
			SausageContainer sausage = Medals[i].GetComponent<SausageContainer>();
			if(sausage != null) {
				sausage.SetInfo(sausageList[i], this, i, targetY, count);
				++count;
			}
		}
		
		for(int i = 0; i < length; ++i) {			
		
			bool neverRelease = false;
			
			// TEMPORARY SKUNKWORKS CHECK
			if(!neverRelease && planeList[i].devOnly) {	
				--numberPlanes;
				continue;
			}
			
			// Planes are placed by their place among the shown ones, so skipped entries leave no gap.
			int placed = i - (length - numberPlanes);
		
			// Odd places form the lower row: they start 300 lower and stop at 146 instead of 466.
			if(placed % 2 == 1) {
				targetY = 146;
				position.y = -Screen.height - 300;
			} else {
				targetY = 466;
				position.y = -Screen.height;
			}
			
			Medals[placed + numberSausages] = NGUITools.AddChild(oScrollView.gameObject, oPlanePrefab);
			Medals[placed + numberSausages].transform.localPosition = position;
			
			PlaneContainer medal = Medals[placed + numberSausages].GetComponent<PlaneContainer>();
			if(medal != null) {
				medal.SetInfo(planeList[i], this, placed, targetY, count);
				++count;
			}
			
			// x advances only after the lower plane, so each pair shares a column.
			if(placed % 2 == 1) {
				position.x += 400;
			}
		}
		
		oScrollView.ResetPosition();
		
		if(numberSausages < 1) {
			Debug.LogError("Collection must have at least one sausage!");
		}
		
		if(numberPlanes < 1) {
			Debug.LogError("Collection must have at least one plane!");
		}
		
		// SAUSAGE TO SAUSAGE LINKAGE
		for(int i = 0; i < numberSausages; ++i) {
			if(i + 1 < numberSausages) {
				SausageContainer left = Medals[i].GetComponent<SausageContainer>();
				SausageContainer right = Medals[i + 1].GetComponent<SausageContainer>();
				
				left.SetRight(right.GetButtonNav().gameObject);
				right.SetLeft(left.GetButtonNav().gameObject);
			}
		}
		
		// SAUSAGE TO PLANE LINKAGE
		SausageContainer sausage1 = Medals[0].GetComponent<SausageContainer>();
		// Navigation wraps. Left from the first sausage goes to the last plane. Right from the
		// last plane, and from the plane above it when the last column is full, goes to the first
		// sausage.
		PlaneContainer plane1 = Medals[numberSausages + numberPlanes - 1].GetComponent<PlaneContainer>();
		
		sausage1.SetLeft(plane1.GetButtonNav().gameObject);
		plane1.SetRight(sausage1.GetButtonNav().gameObject);
		
		if(numberPlanes % 2 == 0) {
			plane1 = Medals[numberSausages + numberPlanes - 2].GetComponent<PlaneContainer>();
			plane1.SetRight(sausage1.GetButtonNav().gameObject);
		}
		
		
		// Right from the last sausage goes to the first plane; left from both first-column planes
		// goes back to that sausage.
		SausageContainer sausage2 = Medals[numberSausages - 1].GetComponent<SausageContainer>();
		PlaneContainer plane2 = Medals[numberSausages].GetComponent<PlaneContainer>();
		
		sausage2.SetRight(plane2.GetButtonNav().gameObject);
		plane2.SetLeft(sausage2.GetButtonNav().gameObject);
		
		if( numberPlanes > 1) {
			plane2 = Medals[numberSausages + 1].GetComponent<PlaneContainer>();
			
			plane2.SetLeft(sausage2.GetButtonNav().gameObject);
		}
		
		// PLANE TO PLANE LINKAGE
		for(int i = 0; i < numberPlanes; i+=2) {
			// Within a column, up and down both go to the other plane; a lone plane in the last
			// column gets neither.
			if(i + 1 < numberPlanes) {
				PlaneContainer top = Medals[numberSausages + i].GetComponent<PlaneContainer>();
				PlaneContainer bottom = Medals[numberSausages + i + 1].GetComponent<PlaneContainer>();
				
				top.SetUp(bottom.GetButtonNav().gameObject);
				bottom.SetUp(top.GetButtonNav().gameObject);
			
				top.SetDown(bottom.GetButtonNav().gameObject);
				bottom.SetDown(top.GetButtonNav().gameObject);
			}
		}
		
		// With more than two planes, left and right step two slots, which is one column.
		if(numberPlanes > 2) {
			
			bool bottom = true;
			for(int i = 0; i < numberPlanes; ++i) {
				PlaneContainer medal = Medals[numberSausages + i].GetComponent<PlaneContainer>();
				
				GameObject up = null;
				GameObject down = null;
				GameObject left = null;
				GameObject right = null;
				
				if( numberPlanes % 2 == 0) {
					if(bottom) {
						PlaneContainer temp = Medals[numberSausages + i + 1].GetComponent<PlaneContainer>();
						up = temp.GetButtonNav().gameObject;
						down = temp.GetButtonNav().gameObject;
					} else {
						PlaneContainer temp = Medals[numberSausages + i - 1].GetComponent<PlaneContainer>();
						up = temp.GetButtonNav().gameObject;
						down = temp.GetButtonNav().gameObject;
					}
				}
					
				if(i >= 2) {
					
					PlaneContainer temp = Medals[numberSausages + i - 2].GetComponent<PlaneContainer>();
					left = temp.GetButtonNav().gameObject;					
				}
				
				if(i + 2 < numberPlanes) {
					PlaneContainer temp = Medals[numberSausages + i + 2].GetComponent<PlaneContainer>();
					right = temp.GetButtonNav().gameObject;										
				}
				
				// Only non-null targets are applied, so the wrap links set above on the first and
				// last columns are kept.
				if(up != null) {
					medal.SetUp(up);	
				}
				if(down != null) {
					medal.SetDown(down);	
				}
				if(left != null) {
					medal.SetLeft(left);	
				}
				if(right != null) {
					medal.SetRight(right);	
				}
				
				bottom = !bottom;
				
			}
		}
		
		InputManager.SetDefaultControllerOject(Medals[0].GetComponent<SausageContainer>().GetButtonNav().gameObject);
	}
	
	public void HideAllPlanes() {
		for(int i = 0; i < Medals.Length; ++i) {
			// The null check skips dev-only slots, and GetComponent filters out sausage medals.
			if(Medals[i] != null) {
				PlaneContainer medal = Medals[i].GetComponent<PlaneContainer>();
				if(medal != null) {
					medal.HidePreview();	
				}
			}
		}
	}
	
	public void ShowAllPlanes() {
		for(int i = 0; i < Medals.Length; ++i) {
			if(Medals[i] != null) {
				PlaneContainer medal = Medals[i].GetComponent<PlaneContainer>();
				if(medal != null) {
					medal.ShowPreview();	
				}
			}
		}
	}
	
	public void Center(GameObject source) {
		Debug.Log("Center on " + source.name);
		UICenterOnChild center = oScrollView.GetComponent<UICenterOnChild>();
		center.CenterOn(source.transform);
	}

	
}
