/*
 * Central input point for the game. Static wrappers return Unity Input values only while inputs
 * are enabled. The instance is set as UICamera's fall-through object and records the press, click,
 * drag, scroll and key notifications that reach it as flags. Other scripts read these one-frame
 * flags during the frame; LateUpdate dispatches the back-button and control-scheme events, then
 * clears them. A scale gesture created in Awake forwards pinch updates to pinchZoomEvent.
 */
using UnityEngine;
using System.Collections;
using TORVONO;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
		#region Statics

		/// <summary>
		/// Raised from LateUpdate when UICamera's control scheme differs from the last one seen.
		/// </summary>
		public delegate void ControlChangedDelegate (UICamera.ControlScheme newScheme);
		public static ControlChangedDelegate controlChangedEvent;

		public delegate void BackPressedDelegate ();
		/// <summary>
		/// On Cancel, only the most recently added handler runs.
		/// </summary>
		public static event BackPressedDelegate backPressedEvent;

		public delegate void PinchZoomCallback (DigitalRubyShared.ScaleGestureRecognizer gesture, ICollection<DigitalRubyShared.GestureTouch> touches);

		/// <summary>
		/// Receives the scale gesture only while it is executing.
		/// </summary>
		public static PinchZoomCallback pinchZoomEvent;

		private DigitalRubyShared.ScaleGestureRecognizer scaleGesture;
    
	
		private static InputManager _instance;

		/// <summary>
		/// Static, so one switch gates every wrapper below whether or not an instance exists.
		/// </summary>
		private static bool _allowInput = true;

		private bool mHovering;
		private bool mPressed;
		private bool mTouching;
		private bool mClicked;
		private bool mDoubleClicked;
		private bool mSelectedNewObject;
		private bool mDraggedSinceDown;
		private GameObject mDragObject;
		private Transform mClickedObject;
		private float mScrollDelta;
		private KeyCode mKey;
		/// <summary>
		/// Touch ID of the press being tracked; int.MinValue means none.
		/// </summary>
		private int mDownId = int.MinValue;
		private Vector2 mDragDelta = Vector2.zero;
		/// <summary>
		/// Starts at the current scheme, so the first LateUpdate raises nothing unless the scheme
		/// has changed.
		/// </summary>
		private UICamera.ControlScheme mScheme = UICamera.currentScheme;

		//-------------------------------------------------------------------
		protected InputManager ()
		{
		}

		//-------------------------------------------------------------------
		public static InputManager GetInstance ()
		{
				return _instance;
		}

		//-------------------------------------------------------------------
		// MonoBehavior
		//-------------------------------------------------------------------
		protected void Awake ()
		{
				if (_instance != null && _instance != this) {
						// Same pattern as GameLogic: a duplicate is destroyed and the first
						// instance stays.
						Destroy (gameObject);
						return;
				}
				_instance = this;
        
				// The gesture is registered only if a FingersScript already exists in the scene
				// during Awake.
				CreateScaleGesture ();
		}

		//-------------------------------------------------------------------
		public static void EnableInputs ()
		{
				_allowInput = true;
		}

		//-------------------------------------------------------------------
		public static void DisableInputs ()
		{
				_allowInput = false;
		
		}
		
		//-------------------------------------------------------------------
		public static bool InputEnabled ()
		{
				return _allowInput;
		}

		//-------------------------------------------------------------------
		public static float GetAxis (string axisName)
		{
				// Disabled input reads as neutral: 0 for axes and false for buttons, keys and
				// mouse.
				if (_allowInput) {
						return Input.GetAxis (axisName);
				}
				return 0.0f;
		}
		
		//-------------------------------------------------------------------
		public static bool GetMouseButton (int button)
		{
				if (_allowInput) {
						return Input.GetMouseButton (button);
				}
				return false;
		}
		
		//-------------------------------------------------------------------
		public static bool GetMouseButtonDown (int button)
		{
				if (_allowInput) {
						return Input.GetMouseButtonDown (button);
				}
				return false;
		}

		//-------------------------------------------------------------------
		public static bool GetKey (KeyCode key)
		{
				if (_allowInput) {
						return Input.GetKey (key);
				}
				return false;
		}
		
		//-------------------------------------------------------------------
		public static bool GetKeyDown (string key)
		{
				if (_allowInput) {
						return Input.GetKeyDown (key);
				}
				return false;
		}
		
		//-------------------------------------------------------------------
		public static bool GetButton (string buttonName)
		{
				if (_allowInput) {
						return	Input.GetButton (buttonName);
				}
				return false;
		}
		
		//-------------------------------------------------------------------
		public static bool GetButtonDown (string buttonName)
		{
				if (_allowInput) {
						return	Input.GetButtonDown (buttonName);
				}
				return false;
		}
    
		public Vector3 mousePosition {
				// Not gated by _allowInput, unlike the static wrappers.
				get { return	Input.mousePosition; }
		}

		//-------------------------------------------------------------------
		public static void AllowExitToHome (bool allow)
		{
		}

		#endregion
		//-------------------------------------------------------------------
		public void Start ()
		{
				ResetFlags ();
				PlatformSetup ();
				AllowExitToHome (false);
        
				// This object receives the UICamera events that hit no other collider, which
				// drives the notification handlers below.
				UICamera.fallThrough = gameObject;
		}
		//-------------------------------------------------------------------

		public void LateUpdate ()
		{
				// Check for global input events
				bool back = Input.GetButtonDown ("Cancel");
				if (back && backPressedEvent != null) {
						// Call the last-added listener
						SoundManager.PlaySfxById (SoundManager.Sfx.CANCEL);
						// Invokes the last entry of the invocation list, so only the newest
						// subscriber handles Back; the cancel sound plays first.
						backPressedEvent.GetInvocationList () [backPressedEvent.GetInvocationList ().Length - 1].DynamicInvoke ();
				}

				// Tell the screens when the player switches between touch and controller.
				if (UICamera.currentScheme != mScheme) {
						mScheme = UICamera.currentScheme;
						if (controlChangedEvent != null) {
								controlChangedEvent (mScheme);
						}
				}

				// Clearing at the end of the frame lets scripts read the flags during that frame's
				// updates; Touching, Hovering and the tracked ID are not cleared.
				ResetFlags ();
		}
		//-------------------------------------------------------------------

		private void ResetFlags ()
		{
				mSelectedNewObject = false;
				mClicked = false;
				mDoubleClicked = false;
				mPressed = false;
				mDragDelta = Vector2.zero;
				mScrollDelta = 0.0f;
				mDragObject = null;
				mClickedObject = null;
				mKey = KeyCode.None;
		}
		//-------------------------------------------------------------------
		#region Notifications

		private void OnHover (bool isOver)
		{
				mHovering = isOver;
		}
		//-------------------------------------------------------------------

		private void OnPress (bool isDown)
		{
				int touchId = UICamera.currentTouchID;
				// Only the first press is tracked, and a release counts only for that same touch
				// ID, so other fingers neither start nor end it.
				if (isDown && !mTouching) {
						mPressed = true;
						mTouching = true;
						mDownId = touchId;

						mDraggedSinceDown = false;
				} else if (touchId == mDownId) {
						mTouching = false;
						mDownId = int.MinValue;
				}
		}
		//-------------------------------------------------------------------

		private void OnClick ()
		{
				// A press that was dragged does not count as a click.
				if (!mDraggedSinceDown) {
						mClicked = true;
				}
		}
		//-------------------------------------------------------------------

		private void OnDoubleClick ()
		{
				mDoubleClicked = true;
		}
		//-------------------------------------------------------------------

		private void OnSelect (bool selected)
		{
				mSelectedNewObject = true;
		}
		//-------------------------------------------------------------------

		private void OnDrag (Vector2 delta)
		{
				mDragDelta = delta;
				mDraggedSinceDown = true;
		}
		//-------------------------------------------------------------------

		private void OnDrop (GameObject drag)
		{
				mDragObject = drag;
		}
		//-------------------------------------------------------------------

		private void OnScroll (float delta)
		{
				mScrollDelta = delta;
		}
		//-------------------------------------------------------------------
    
		private void OnKey (KeyCode key)
		{
				mKey = key;
		}
		//-------------------------------------------------------------------
		#endregion
		#region Properties

		public bool Hovering { get { return mHovering; } }

		public bool Touching { get { return mTouching; } }

		public bool Pressed { get { return mPressed; } }

		public bool Clicked { get { return mClicked; } }

		public bool DoubleClicked { get { return mDoubleClicked; } }

		public bool SelectedNewObject { get { return mSelectedNewObject; } }

		public Vector2 DragDelta { get { return mDragDelta; } }

		public GameObject DragObject { get { return mDragObject; } }

		public Transform ClickedObject { get { return mClickedObject; } }

		public float ScrollDelta { get { return mScrollDelta; } }

		public KeyCode PressedKey { get { return mKey; } }

		public Vector2 TouchPosition { 
            
				get { 
						// Zero when nothing is being touched or UICamera no longer has the tracked
						// touch.
						TouchInstance touch = mTouching ? GetTouch (mDownId) : null;
						if (touch != null) {
								return touch.pos;
						}
						return Vector2.zero;
				}
		}

		public TouchInstance GetTouch (int id)
		{
				// Returns a fresh TouchInstance on each call, or null if UICamera has no touch
				// with that ID.
				UICamera.MouseOrTouch touch = UICamera.GetTouch (id, false);
				if (touch == null) {
						return null;
				}
				return new TouchInstance (touch);
		}
		#endregion
        
        
		//-------------------------------------------------------------------
		// Handy Functions for getting touches in unity
		//-------------------------------------------------------------------
		public class TouchInstance : UICamera.MouseOrTouch
		{
				//-------------------------------------------------------------------
				public TouchInstance (UICamera.MouseOrTouch touch)
				{
						// Copies each field from the UICamera touch, so later assignments to that
						// touch's fields do not show here.
						clickNotification = touch.clickNotification;
						clickTime = touch.clickTime;
						current = touch.current;
						delta = touch.delta;
						dragged = touch.dragged;
						dragStarted = touch.dragStarted;
						pos = touch.pos;
						pressed = touch.pressed;
						pressedCam = touch.pressedCam;
						pressStarted = touch.pressStarted;
						totalDelta = touch.totalDelta;
						touchBegan = touch.touchBegan;
				}
		}
    
		//-------------------------------------------------------------------
		public static void ClearAllTouches ()
		{
				int count = UICamera.activeTouches.Count;
				for (int i = 0; i < count; i++) {
						UICamera.RemoveTouch (i);
				}

				// After the UICamera touches are removed, ResetInputAxes zeroes Unity's axes.
				Input.ResetInputAxes ();
		}
		//-------------------------------------------------------------------
		public static void SetDefaultControllerOject (GameObject target)
		{
				// Sets the hovered object only when an instance exists and the controller scheme
				// is active.
				if (_instance != null && UICamera.currentScheme == UICamera.ControlScheme.Controller) {
						UICamera.hoveredObject = target;
				}
		}
		//-------------------------------------------------------------------
		private void PlatformSetup ()
		{
				UICamera uiCamera = UIController.GetInstance ().GetUICamera ();

				// Turns touch and controller input on and mouse and keyboard off; UIController
				// must already exist when Start runs.
				uiCamera.useMouse = false;
				uiCamera.useTouch = true;
				uiCamera.useKeyboard = false;
				uiCamera.useController = true;
		}
		
		//-------------------------------------------------------------------

		private void ScaleGestureCallback (DigitalRubyShared.GestureRecognizer gesture, ICollection<DigitalRubyShared.GestureTouch> touches)
		{
				// Only the Executing state is forwarded.
				if (gesture.State == DigitalRubyShared.GestureRecognizerState.Executing && pinchZoomEvent != null) {
						pinchZoomEvent(gesture as DigitalRubyShared.ScaleGestureRecognizer, touches);
				}
		}
    
		private void CreateScaleGesture ()
		{
				scaleGesture = new DigitalRubyShared.ScaleGestureRecognizer ();
				scaleGesture.Updated += ScaleGestureCallback;
        
				DigitalRubyShared.FingersScript fingers = FindObjectOfType<DigitalRubyShared.FingersScript> ();
				if (fingers != null) {
						fingers.AddGesture (scaleGesture);
				}
		}
}
