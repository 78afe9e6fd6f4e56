/*
 * Shows the briefing for one ammo type. SetPopup reads the SausageBase on the given object for its
 * image, localized name and description. Start makes the back key act as OK, resets the frame
 * tweens to their start and, under controller input, hovers the OK button. OK unloads the briefing
 * and calls the stored handler once, and OnDestroy removes both event subscriptions.
 */
using UnityEngine;

public class MissionBriefing : MonoBehaviour
{
    // Public
    public UILabel      Message;
    public UILabel      AmmoType;
    public UISprite     AmmoSprite;
    public UIWidget     Frame;
    public UIWidget     OkButton;
    public delegate void MissionBriefingCallback();

    private MissionBriefingCallback Callback;

    private void Start()
    {
        InputManager.backPressedEvent += ActionYes;
        InputManager.controlChangedEvent += OnControlChanged;

        InitializeAnimation();

        if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            UICamera.hoveredObject = OkButton.gameObject;
        }
    }

    private void Update()
    {
    }
    
    public void SetPopup(GameObject ammo)
    {       
        // The given object must carry a SausageBase.
        SausageBase s = ammo.GetComponent<SausageBase>();
        AmmoSprite.spriteName = s.BriefingImageFile;
        AmmoType.text   = Localization.Get(s.Name);
        Message.text    = Localization.Get(s.Description);
    }
    
    public void SetCallback(MissionBriefingCallback function)
    {
        Callback = function;
    }

    private void ClearCallback()
    {
        Callback = null;
    }

    private void ActionYes()
    {
        UIController.GetInstance().UnloadMissionBriefing();

        if(Callback != null)
        {
            // The handler is cleared after one call, so a second back press cannot run it again.
            Callback();
            ClearCallback();
        }
    }
    
    private void OnControlChanged(UICamera.ControlScheme newScheme)
    {
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
        }
    }

    private void OnDestroy()
    {
        InputManager.backPressedEvent   -= ActionYes;
        InputManager.controlChangedEvent-= OnControlChanged;
    }

    // This resets the frame animation to its beginning w/out playing it
    private void InitializeAnimation()
    {
        // Only tweeners on the frame itself are reset, not those on its children.
        UITweener[] list = Frame.GetComponents<UITweener>();
        for(int i = 0; i < list.Length; i++)
        {
            list[i].ResetToBeginning();
        }
    }
}
