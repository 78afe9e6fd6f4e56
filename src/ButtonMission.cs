/*
 * Drives one mission marker on the map. It stores the scene the marker stands for and shows a
 * number label, a lock icon, up to three medal sprites and a path sprite back to a parent mission.
 * A placeholder sets the scene, stars and parent, and SetLocked is applied afterwards. Start then
 * calls SetPath, so the parent must already be set for the line to be drawn. Hovering shows a
 * pulse and, under controller input, asks an ancestor to center the view on this marker.
 */
using UnityEngine;

public class ButtonMission : ButtonBase
{
    public UISprite         Lock;
    public UILabel          Label;
    public UISprite         Bronze;
    public UISprite         Silver;
    public UISprite         Gold;
    public UISprite         Mission;
    public UIWidget         Pulse;
	public UISprite			PathToParent;
	public UISprite			New;

    private string          missionScene;
	private Transform		parentMission;

    /// <summary>
    /// After the base setup runs, this sets the message name sent on click, the normal and pressed
    /// sprite names and the select sound.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _functionName   = "ActionMission";
        _spriteName     = "mission_btn";
        _spriteNamePress= "mission_btn_press";

        _sfx            = SoundManager.Sfx.SELECT;
    }

    protected override void Start()
    {
        base.Start();
        SetPath();
    }

	/// <summary>
	/// Sets the name of the mission.
	/// </summary>
	public void SetMission(string scene)
    {
        missionScene = scene;
    }

	/// <summary>
	/// Gets the name of the mission.
	/// </summary>
	public string GetMission()
    {
        return missionScene;
    }

	/// <summary>
	/// Sets the label.
	/// </summary>
	public void SetLabel(string text)
    {
        Label.text = text;
    }

	/// <summary>
	/// Gets the label.
	/// </summary>
	public string GetLabel()
    {
        return Label.text;
    }

	/// <summary>
	/// The parent position is turned into this marker's local space. The vector's length becomes
	/// the sprite width, and the sprite is rotated from +x onto that vector. For example, a parent
	/// at local (30, 40) gives width 50. Without a parent the path is hidden.
	/// </summary>
	public void SetPath()
	{
		if(parentMission != null)
		{
			Vector3 v = transform.InverseTransformPoint(parentMission.position);
			// The cast truncates, so a length of 50.9 gives width 50.
			PathToParent.width = (int) v.magnitude;
			PathToParent.transform.localRotation = Quaternion.FromToRotation(Vector3.right, v);
		}
		else
		{
			PathToParent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Locking dims the lock icon, hides the number, thins and fades the path and clears the stars.
	/// SetStars(0) turns the New badge on, so the last line turns it off again. Unlocking restores
	/// the visuals but leaves stars and New as they were.
	/// </summary>
	public override void SetLocked(bool locked)
    {
		base.SetLocked(locked);
		Mission.enabled = !locked;
        Lock.gameObject.SetActive(locked);
		Lock.alpha = 0.5f;
        Label.gameObject.SetActive(!locked);
		if(locked)
		{
			PathToParent.spriteName = "mission_path_locked";
			PathToParent.height = 10;
			PathToParent.alpha = 0.5f;
		}
		else
		{
			PathToParent.spriteName = "mission_path";
			PathToParent.height = 20;
			PathToParent.alpha = 1;
		}
		if(locked) SetStars(0);
		if(locked) New.gameObject.SetActive(false);
    }

	/// <summary>
	/// Stars the set scored on the mission. 0, 1, 2, 3 can be used.
	/// </summary>
	public void SetStars(int stars)
    {
		// Medals are cumulative: 1 shows bronze, 2 adds silver and 3 adds gold, while 0 shows only
		// the New badge. Any other value changes nothing.
		switch(stars)
		{
		case 0:
			New.gameObject.SetActive(true);
			Bronze.gameObject.SetActive(false);
			Silver.gameObject.SetActive(false);
			Gold.gameObject.SetActive(false);
            break;
		case 1:
			New.gameObject.SetActive(false);
			Bronze.gameObject.SetActive(true);
			Silver.gameObject.SetActive(false);
			Gold.gameObject.SetActive(false);
            break;
		case 2:
			New.gameObject.SetActive(false);
			Bronze.gameObject.SetActive(true);
			Silver.gameObject.SetActive(true);
			Gold.gameObject.SetActive(false);
            break;
		case 3:
			New.gameObject.SetActive(false);
			Bronze.gameObject.SetActive(true);
			Silver.gameObject.SetActive(true);
			Gold.gameObject.SetActive(true);
            break;
		}
    }

	/// <summary>
	/// A null parent is ignored, and any earlier parent stays in place.
	/// </summary>
	public void SetParentMission(MissionPlaceholder parent)
	{
		if(parent != null)
		{
			parentMission = parent.transform;
		}
	}

    /// <summary>
    /// Every tweener under the pulse is reset and replayed on each hover, so the animation starts
    /// from its beginning.
    /// </summary>
    public override void OnHover(bool isOver)
    {
        if (isOver)
        {
            Pulse.gameObject.SetActive(true);
            var tweeners = Pulse.GetComponentsInChildren<UITweener>();

            for(int i = 0; i < tweeners.Length; i++)
            {
                tweeners[i].ResetToBeginning();
                tweeners[i].PlayForward();
            }
        }
        else
        {
            Pulse.gameObject.SetActive(false);
        }

		base.OnHover(isOver);

		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			// The Center message goes to this object and its ancestors, where a map component can
			// scroll the view onto this marker.
			SendMessageUpwards("Center", gameObject);
		}
    }

    /// <summary>
    /// Sets the targets for controller left and right moves. A null neighbour leaves that direction
    /// unchanged. A UIKeyNavigation on the same object is required.
    /// </summary>
    public void SetNavigation(ButtonMission left, ButtonMission right)
    {
        UIKeyNavigation arrows = GetComponent<UIKeyNavigation>();
        if(left != null)  arrows.onLeft = left.gameObject;
        if(right != null) arrows.onRight = right.gameObject;
    }
}
