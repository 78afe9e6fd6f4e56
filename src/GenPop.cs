/*
 * Runs a generic yes/no popup. SetPopup fills the localized title, message and button labels and
 * picks the look, and SetCallback stores the handler. A yes, no or back press unloads the popup
 * and then calls the handler once with true or false. The back key answers no when two buttons
 * show and yes when only one does. Its subscription is added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class GenPop : MonoBehaviour
{
    public UISprite Yes;
    public UISprite No;
    public UILabel  Message;
    public UILabel  Title;
    public UISprite TitleBar;

    public enum Type { GREEN, RED };
    public delegate void GenPopCallback(bool value);

    /// <summary>
    /// Yes button is the button on the left. If no_text is null, expands to 
    /// cover both buttons
    /// </summary>
    public void SetPopup(string title, string message, string yes, 
    	string no, Type type)
    {
   		Title.text	= Localization.Get(title);
        Message.text= Localization.Get(message);
    
        ButtonPopup y = Yes.GetComponent<ButtonPopup>();
        y.SetLabel(Localization.Get(yes));
        // Yes is hovered first. Under controller input the branches below move the hover onto No
        // when there are two buttons, or keep it on Yes when there is one.
        UICamera.hoveredObject = Yes.gameObject;

        if(no != null)
        {
        	ButtonPopup n = No.GetComponent<ButtonPopup>();
        	n.SetLabel(Localization.Get(no));

        	// ActionBack reads this to decide whether back means no or yes.
        	numButtons = 2;
            if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                UICamera.hoveredObject = No.gameObject;
            }
        }
        else
        {
        	// Anchors Yes symmetrically about its anchor target, so a width of 200 gives -100 and
        	// +100 and the single button sits centred.
        	Yes.leftAnchor.absolute = -(Yes.width/2);
        	Yes.rightAnchor.absolute = Yes.width/2;
            No.gameObject.SetActive(false);

            numButtons = 1;
            if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                UICamera.hoveredObject = Yes.gameObject;
            }
        }

        // A green popup always gets a green Yes. A red popup gets a red Yes only when it is the
        // sole button, so with two buttons Yes stays green beside No.
        if(type == Type.GREEN)
        {
        	TitleBar.spriteName = "popup_message_bg_win";
            ButtonPopup yn = Yes.GetComponent<ButtonPopup>();
            yn.SetType(ButtonPopup.ButtonType.GREEN);
        }
        else
        {
        	TitleBar.spriteName = "popup_message_bg_fail";
            ButtonPopup yn = Yes.GetComponent<ButtonPopup>();
            if(numButtons == 1)
            {
                yn.SetType(ButtonPopup.ButtonType.RED);
            }
            else
            {
                yn.SetType(ButtonPopup.ButtonType.GREEN);
            }
        }
    }

    public void SetCallback(GenPopCallback function)
    {
        Callback = function;
    }

    private void ClearCallback()
    {
        Callback = null;
    }

    private void Start()
    {
        InputManager.backPressedEvent += ActionBack;
    }

    private void Update()
    {
    }

    private void ActionYes()
    {
        UIController.GetInstance().UnloadPopup();

        if(Callback != null)
        {
            // The handler is cleared after one call, so a repeated press cannot answer twice.
            Callback(true);
            ClearCallback();
        }
    }

    private void ActionNo()
    {
        UIController.GetInstance().UnloadPopup();

        if(Callback != null)
        {
            Callback(false);
            ClearCallback();
        }
    }

    private void ActionBack()
    {   
        if(numButtons > 1)
        {
            ActionNo();
        }
        else
        {
            ActionYes();
        }
    }

    private void OnDestroy()
    {
        InputManager.backPressedEvent -= ActionBack;
    }

    /// <summary>
    /// Set by SetCallback. While it is null, an answer only closes the popup.
    /// </summary>
    private GenPopCallback  Callback;
    /// <summary>
    /// Starts at two, so the back key answers no until SetPopup says otherwise.
    /// </summary>
    private int             numButtons = 2;
}
