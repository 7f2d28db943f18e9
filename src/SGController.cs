/*
 * Turns the touch at index pointer into GUI events. Awake builds an orthographic camera that
 * renders only the GUI layer, makes it this object's parent and adds a full-screen background
 * button. Each Update then reads that touch and raycasts through the camera to the
 * highest-priority enabled SGObject. It then calls that object's down, move, scroll, drag, click
 * and up handlers. The chosen object, the three reused SGEvent objects, moveTime and moveDistance
 * carry one gesture from touch-down to release. Touches that hit no GUI object set the public
 * mouseDown, mouseMove and mouseUp flags instead.
 */
using System;


using UnityEngine;

public class SGController : MonoBehaviour
{

	[NonSerialized]
	public Camera camera;
	public float initDistanceToCamera = 5;
	public int layers = 10;
	public float distanceBetweenLayers
	{
		get { 	return initDistanceToCamera / layers; }
	}

	public float maxTimeToClick = 0.4f;
	public float minTimeToDrag = 0.6f;

	public float minTimeToScroll;
	public float minDistanceToScroll = 10;

	private float moveTime = 0;
	private Vector2 moveDistance = new Vector2(0,0);

	private bool draging = false;

	private SGObject selected;
	private SGEvent mouseDownEvent;
	private SGEvent mouseUpEvent;
	private SGEvent mouseMoveEvent;

	[NonSerialized]
	public Vector3 mousePosition;
	[NonSerialized]
	public bool mouseUp;
	[NonSerialized]
	public bool mouseDown;
	[NonSerialized]
	public bool mouseMove;
	[NonSerialized]
	public bool mouseStationary;
	[NonSerialized]
	public bool usingGUI;
	[NonSerialized]
	public bool onPause;

	public static bool fixedSize = false;
	public static float ratioMultiplier = 1.0f;

	private bool lockGUIenabled = false;

	private int sgLayerMask;
	private RaycastHit hitInfo;
	private SGObject[] objectHits;

	public Texture2D guiBackground;

	private int lastPriority;

	[NonSerialized]
	public int pointer = 0;

	[NonSerialized]
	public Touch[] touches;


	void Awake ()
	{
		// The mask must exist before InitCamera, which copies it into the camera's culling mask.
		sgLayerMask = 1 << LayerMask.NameToLayer("GUI");

		InitCamera();

		// InitCamera has already run, so its far plane keeps the unclamped distance; the clamp
		// makes the spacing exactly 0.00001, e.g. 10 layers give a distance of 0.0001.
		if(distanceBetweenLayers < 0.00001){
			initDistanceToCamera = 0.00001f * layers;
		}

		// The background fills the screen, is bound to itself and shows guiBackground in every
		// state; lockGUI later raises it to catch touches.
		SGButton background = gameObject.AddComponent< SGButton >();

		background.guiPositions = new SGObject.GuiPositions();
		background.guiSizes = new SGObject.GuiSizes();
		background.properties = new SGObject.Properties();

		background.properties.fullScreen = true;
		background.properties.relativePosition = background.properties.centerX = background.properties.centerY = true;
		background.properties.isBound = true;
		background.boundObject = background;

		background.imageTexture = background.pressedTexture = background.selectedTexture = background.disabledTexture = guiBackground;
	}


	void Start ()
	{
		// The background is sized to the screen before Init; unLockGUI acts only once its
		// properties report initialized.
		gameObject.GetComponent<SGObject>().SetSize(Screen.width, Screen.height);

		gameObject.GetComponent<SGObject>().Init();

		mouseDownEvent = new SGEvent();
		mouseUpEvent = new SGEvent();
		mouseMoveEvent = new SGEvent();

		mousePosition = new Vector3(0,0,0);

		unLockGUI();
	}

	void Update ()
	{
		CaptureTouchEvents();
	}

	void CaptureMouseEvents ()
	{
		UpdatePointerPosition();

		mouseDown = false;
		mouseMove = false;
		mouseUp = false;

		if (IsPointerDown())
		{
			// int.MaxValue as the ceiling lets any priority win; the ray reaches twice the camera
			// distance.
			selected = GetTouchedObject(camera.ScreenPointToRay(mousePosition), initDistanceToCamera*2, int.MaxValue);

			// While locked, a touch on the object named GameGUI is passed as a blocked position to
			// the InputController.
			if (lockGUIenabled && selected != null && Utils.SafeCompare(selected.name, "GameGUI"))
			{
				GameObject.Find("InputController").GetComponent<InputController>().BlockGUIActions(mousePosition);
			}

			if (selected == null)
			{
				mouseDown = true;
				mouseMove = false;
				mouseUp = false;
				// OnTouchActions runs on a touch-down that hits nothing and, below, on one that
				// hits a GUI object.
				OnTouchActions();
			}
			else if(!selected.properties.multiTouchEnabled && pointer > 0){
				selected = null;
			}
			else
			{
				// Unity screen y grows upward; subtracting it from Screen.height gives top-down
				// coordinates, e.g. y 100 on an 800 pixel screen becomes 700.
				mouseDownEvent.Update (mousePosition.x, Screen.height - mousePosition.y, SGTime.time);

				selected.OnTouchDown (mouseDownEvent);
				usingGUI = true;

				mouseDown = true;
				mouseMove = false;
				mouseUp = false;

				OnTouchActions();
			}
		}
		else if(IsPointerUp())
		{
			if (selected != null)
			{
				mouseUpEvent.Update(mousePosition.x, Screen.height - mousePosition.y, SGTime.time);
				selected.OnTouchUp(mouseUpEvent);

				if (draging)
				{
					// The drop target is searched only below priority layers. It gets the END drag
					// first, and if its OnDrag returns false the dragged object handles it.
					// auxObject is copied so the target sees what the down event carried.
					SGObject objHit = GetTouchedObject(camera.ScreenPointToRay(mousePosition), initDistanceToCamera*2, layers);
					mouseMoveEvent.dragState = SGEvent.DRAG_STATE.END;

					if (objHit != null)
					{
						mouseMoveEvent.auxObject = mouseDownEvent.auxObject;

						if (!objHit.OnDrag (mouseDownEvent, mouseMoveEvent)){
							selected.OnDrag(mouseDownEvent, mouseMoveEvent);
						}
					}
					else
					{
						selected.OnDrag (mouseDownEvent, mouseMoveEvent);
					}
				}
				else if (!selected.properties.scrollable || (moveTime < maxTimeToClick && moveDistance.x < minDistanceToScroll && moveDistance.y < minDistanceToScroll))
				{
					if (selected.Contains (new Vector2(mousePosition.x, Screen.height - mousePosition.y)))
					{
						selected.OnClick (mouseDownEvent, mouseUpEvent);
					}
				}

				// A dirty move event makes the next gesture's first move measure from its down
				// position instead of adding to this path.
				mouseMoveEvent.dirty = true;

				moveTime = 0;
				moveDistance.Set(0,0);

				usingGUI = false;
				selected = null;
				draging = false;
			}
			else
			{
				mouseDown = false;
				mouseMove = false;
				mouseUp = true;
			}
		}
		else if (IsPointerMove())
		{
			if (selected != null)
			{
				if(!mouseMoveEvent.dirty)
				{
					// While not dirty, each axis adds the absolute step since the last move, so
					// back-and-forth motion counts as path length, not net offset.
					moveDistance.y = moveDistance.y + Mathf.Abs(Screen.height - mousePosition.y - mouseMoveEvent.position.y);
					moveDistance.x = moveDistance.x + Mathf.Abs(mousePosition.x - mouseMoveEvent.position.x);
				}
				else
				{
					moveDistance.x = Mathf.Abs(mousePosition.x - mouseDownEvent.position.x);
					moveDistance.y = Mathf.Abs(Screen.height - mousePosition.y - mouseDownEvent.position.y);
				}

				// moveTime stops growing once it reaches the larger threshold; SGTime.deltaTime is
				// zero while SGTime is paused.
				if(moveTime < Mathf.Max(minTimeToScroll, minTimeToDrag))
				{
					moveTime += SGTime.deltaTime;
				}

				mouseMoveEvent.Update (mousePosition.x, Screen.height - mousePosition.y, SGTime.time);

				selected.OnTouchMove (mouseMoveEvent);

				if(!draging && (selected.properties.scrollable))
				{
					// If minTimeToScroll is 0 the time test always holds, so a scrollable object
					// scrolls on every move.
					if ( moveTime >= minTimeToScroll || moveDistance.x >= minDistanceToScroll || moveDistance.y >= minDistanceToScroll)
					{
						selected.OnScroll (mouseDownEvent, mouseMoveEvent);
					}
				}
				// A drag starts when the touch is held for minTimeToDrag while staying under
				// minDistanceToScroll on both axes. Once started it continues however far the
				// touch moves, sending INIT once and MOVE afterwards.
				if((draging) || (moveTime >= minTimeToDrag && moveDistance.x < minDistanceToScroll && moveDistance.y < minDistanceToScroll))
				{
					if (!draging)
					{
						draging = true;

						mouseMoveEvent.dragState = SGEvent.DRAG_STATE.INIT;
						selected.OnDrag (mouseDownEvent, mouseMoveEvent);
					}
					else
					{
						mouseMoveEvent.dragState = SGEvent.DRAG_STATE.MOVE;
						selected.OnDrag (mouseDownEvent, mouseMoveEvent);
					}
				}
			}
			else
			{
				mouseDown = false;
				mouseMove = true;
				mouseUp = false;
			}
		}
	}

	private void UpdatePointerPosition(){
		if (Input.touchCount > pointer) {
			mousePosition = Input.GetTouch(pointer).position;
		}

	}

	private bool IsPositionChanged(){
		// A Moved phase whose position equals the last move event's position is not treated as a
		// move.
		return !(mousePosition.x == mouseMoveEvent.position.x && Screen.height - mousePosition.y == mouseMoveEvent.position.y);
	}
	private bool TouchEnabled(){
		return Input.touchCount > pointer;
	}
	private bool IsPointerDown(){
		return (TouchEnabled() && Input.GetTouch(pointer).phase == TouchPhase.Began);
	}
	
	private bool IsPointerUp(){
		return (TouchEnabled() && (Input.GetTouch(pointer).phase == TouchPhase.Ended || Input.GetTouch(pointer).phase == TouchPhase.Canceled));
	}
	
	private bool IsPointerMove(){
		return (TouchEnabled() && (Input.GetTouch(pointer).phase == TouchPhase.Moved && IsPositionChanged()));
	}

	public void UsePointerOne(){
		if (this.pointer != 1) {
			this.pointer = 1;
		}
	}
	public void NoUsePointerOne(){
		if (this.pointer != 0) {
			this.pointer = 0;
		}
	}
	public int GetPointerInUse(){
		return this.pointer;
	}

	void CaptureTouchEvents()
	{
		touches = Input.touches;
		CaptureMouseEvents ();
	}

	/// <summary>
	/// Handles one Touch through the OnScreenTouch methods rather than the pointer index; Canceled
	/// and Stationary only clear the flags, and every phase returns true.
	/// </summary>
	bool TouchEvents(Touch touch)
	{
		mouseDown = false;
		mouseMove = false;
		mouseUp = false;

		switch (touch.phase)
		{
		case TouchPhase.Began:
			OnScreenTouchDownEvent (touch.position);
			return true;
		case TouchPhase.Ended:
			OnScreenTouchUpEvent    (touch.position);
			return true;
		case TouchPhase.Moved:
			OnScreenTouchMoveEvent  (touch.position);
			return true;
		default:
			return true;
		}
	}

	/// <summary>
	/// Unlike the down branch of CaptureMouseEvents, this sets mouseDown even when a GUI object is
	/// hit, skips the multi-touch check and runs no touch actions.
	/// </summary>
	void OnScreenTouchDownEvent (Vector3 touchPosition)
	{
		mousePosition = touchPosition;

		selected = GetTouchedObject(camera.ScreenPointToRay(mousePosition), initDistanceToCamera*2, int.MaxValue);

		if(selected != null)
		{
			mouseDownEvent.Update (mousePosition.x, Screen.height - mousePosition.y, SGTime.time);

			selected.OnTouchDown (mouseDownEvent);
			usingGUI = true;
		}

		mouseDown = true;
		mouseMove = false;
		mouseUp = false;
	}

	void OnScreenTouchUpEvent (Vector3 touchPosition)
	{
		if (selected != null)
		{
			mousePosition = touchPosition;

			mouseUpEvent.Update (mousePosition.x, Screen.height - mousePosition.y, SGTime.time);
			selected.OnTouchUp (mouseUpEvent);

			if (draging)
			{
				SGObject objHit = GetTouchedObject(camera.ScreenPointToRay(mousePosition), initDistanceToCamera*2, layers);
				mouseMoveEvent.dragState = SGEvent.DRAG_STATE.END;

				if (objHit != null)
				{
					mouseMoveEvent.auxObject = mouseDownEvent.auxObject;

					if (!objHit.OnDrag (mouseDownEvent, mouseMoveEvent)){
						selected.OnDrag(mouseDownEvent, mouseMoveEvent);
					}
				}
				else
				{
					selected.OnDrag (mouseDownEvent, mouseMoveEvent);
				}
			}
			else if (!selected.properties.scrollable || (moveTime < maxTimeToClick && moveDistance.x < minDistanceToScroll && moveDistance.y < minDistanceToScroll))
			{
				if (selected.Contains (new Vector2(mousePosition.x, Screen.height - mousePosition.y)))
				{
					selected.OnClick (mouseDownEvent, mouseUpEvent);
				}
			}

			mouseMoveEvent.dirty = true;

			moveTime = 0;
			moveDistance.Set(0,0);

			usingGUI = false;
			selected = null;
			draging = false;
		}
		else
		{
			mouseDown = false;
			mouseMove = false;
			mouseUp = true;
		}
	}

	/// <summary>
	/// Mirrors the move branch of CaptureMouseEvents, without the check that the position changed.
	/// </summary>
	void OnScreenTouchMoveEvent (Vector3 touchPosition)
	{
		if (selected != null)
		{
			mousePosition = touchPosition;

			if(!mouseMoveEvent.dirty)
			{
				moveDistance.y = moveDistance.y + Mathf.Abs(Screen.height - mousePosition.y - mouseMoveEvent.position.y);
				moveDistance.x = moveDistance.x + Mathf.Abs(mousePosition.x - mouseMoveEvent.position.x);
			}
			else
			{
				moveDistance.x = Mathf.Abs(mousePosition.x - mouseDownEvent.position.x);
				moveDistance.y = Mathf.Abs(Screen.height - mousePosition.y - mouseDownEvent.position.y);
			}

			if(moveTime < Mathf.Max(minTimeToScroll, minTimeToDrag))
			{
				moveTime += SGTime.deltaTime;
			}
			
			mouseMoveEvent.Update (mousePosition.x, Screen.height - mousePosition.y, SGTime.time);
			
			selected.OnTouchMove (mouseMoveEvent);
			
			if(!draging && (selected.properties.scrollable))
			{
				if ( moveTime >= minTimeToScroll || moveDistance.x >= minDistanceToScroll || moveDistance.y >= minDistanceToScroll)
				{
					selected.OnScroll (mouseDownEvent, mouseMoveEvent);
				}
			}
			if((draging) || (moveTime >= minTimeToDrag && moveDistance.x < minDistanceToScroll && moveDistance.y < minDistanceToScroll))
			{
				if (!draging)
				{
					draging = true;
					
					mouseMoveEvent.dragState = SGEvent.DRAG_STATE.INIT;
					selected.OnDrag (mouseDownEvent, mouseMoveEvent);
				}
				else
				{
					mouseMoveEvent.dragState = SGEvent.DRAG_STATE.MOVE;
					selected.OnDrag (mouseDownEvent, mouseMoveEvent);
				}
			}
		}
		else
		{
			mouseDown = false;
			mouseMove = true;
			mouseUp = false;
		}
	}

	private void InitCamera()
	{
		// The camera object starts at this object's position and becomes its parent, so HideGUI
		// and ShowGUI switch the camera and the GUI together.
		GameObject childObject = new GameObject("GUI CAM");
		childObject.transform.position = transform.position;
		childObject.AddComponent<Camera>();

		gameObject.transform.parent = childObject.transform;
		camera = childObject.GetComponent<Camera>();
		camera.cullingMask = sgLayerMask;
		// Clearing only depth draws the GUI over other cameras' output; with the defaults the far
		// plane is 5 + 0.3 + 0.5 = 5.8.
		camera.clearFlags = CameraClearFlags.Depth;
		camera.depth = 0;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = initDistanceToCamera + camera.nearClipPlane + distanceBetweenLayers;
		camera.orthographic = true;
		camera.orthographicSize = 1;
	}

	public void HideGUI()
	{
		transform.parent.gameObject.SetActive(false);
	}

	public void ShowGUI()
	{
		transform.parent.gameObject.SetActive(true);
	}

	public SGObject GetTouchedObject(Ray ray, float distance, int topPriority)
	{
		RaycastHit[] objects;
		objects = Physics.RaycastAll(ray,distance, sgLayerMask);

		SGObject sgTouchedObject = null;

		// Every hit's SGObject is kept for GetNextHitObject; a raycast with no hits sets the array
		// to null.
		objectHits = new SGObject[objects.Length];

		if(objects.Length > 0)
		{
			sgTouchedObject = null;
			int priority = Int32.MinValue;

			for(int i=0; i < objects.Length; i++)
			{
				objectHits[i] = objects[i].collider.gameObject.GetComponent<SGObject>();

				if (!objectHits[i].properties.disabled)
				{
					// Keeps the enabled hit with the highest priority strictly below topPriority;
					// ties keep the earlier hit, e.g. priorities 3, 7 and 9 with ceiling 9 give 7.
					if (objectHits[i].properties.priority > priority && objectHits[i].properties.priority < topPriority)
					{
						priority = objectHits[i].properties.priority;
						sgTouchedObject = objects[i].collider.gameObject.GetComponent<SGObject>();
					}
				}
			}
		}
		else
		{
			objectHits = null;
		}

		return sgTouchedObject;
	}

	/// <summary>
	/// Searches the last raycast's hits for the highest priority below topPriority without skipping
	/// disabled objects, or returns null if that raycast hit nothing.
	/// </summary>
	public SGObject GetNextHitObject(int topPriority)
	{
		if(objectHits != null)
		{
			int priority = Int32.MinValue;
			SGObject nextHitObject = null;
			
			foreach(SGObject hitObject in objectHits)
			{
				if (hitObject.properties.priority > priority && hitObject.properties.priority < topPriority)
				{
					priority = hitObject.properties.priority;
					nextHitObject = hitObject;
				}
			}
			
			return nextHitObject;
		}

		return null;
	}

	/// <summary>
	/// Starting with an empty delegate lets it be invoked with no subscribers.
	/// </summary>
	private event System.Action OnTouchActions = delegate{};

	public void AddTouchAction(System.Action act){
		OnTouchActions += act;
	}

	public void RemoveTouchAction(System.Action act){
		OnTouchActions -= act;
	}

	/// <summary>
	/// Saves the background's priority, raises it to layers - 1 and enables its collider so it
	/// takes touches from lower-priority objects; nothing happens until the background is
	/// initialized.
	/// </summary>
	public void lockGUI()
	{
		if (GetComponent<SGButton>() != null && GetComponent<SGButton>().properties.initialized)
		{
			lastPriority = GetComponent<SGObject>().properties.priority;

			GetComponent<SGButton>().properties.priority = layers-1;
			GetComponent<SGButton>().collider.enabled = true;

			lockGUIenabled = true;
		}
	}

	public void unLockGUI()
	{
		// Restores the priority saved by lockGUI, 0 if lockGUI never ran, and turns the collider
		// off.
		if (GetComponent<SGButton>() != null && GetComponent<SGButton>().properties.initialized)
		{
			GetComponent<SGButton>().properties.priority = lastPriority;
			GetComponent<SGButton>().collider.enabled = false;

			lockGUIenabled = false;
		}
	}
}
