/*
 * Places interface elements on screen and passes touch input to callbacks. Each element picks a
 * size and position for the current screen shape, then resolves them against its parent's size and
 * absolute position to get an absolute screen rectangle and a depth. It turns that rectangle into
 * a world position in front of the shared SGController camera. Init must run first: it caches the
 * parent and controller, sets up properties and bound links, then refreshes the object and its
 * direct children. UpdateSGObject keeps a fixed order of data, then position, then render, and
 * each input method forwards to a replaceable delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Class that represents a graphical scene object. This class has been intended to be extended from every GUI object on our apps.  
/// </summary>
public class SGObject : MonoBehaviour {
    
    /// <summary>
    /// Class that contains common properties for every SGObject. 
    /// </summary>
    [Serializable]
    public class Properties{
        /// <summary>
        /// When true, overrides such as SGScroll.OnScroll and OnDrag return early and ignore the
        /// gesture.
        /// </summary>
        public bool disabled;
        public bool centerX;
        public bool centerY;
        
        /// <summary>
        /// Takes the parent's size and a zero local position in UpdateGUIData. With no SGObject
        /// parent, fullScreen is switched on instead.
        /// </summary>
        public bool parentSize;
        /// <summary>
        /// Sizes the object to the screen plus two pixels on each axis. UpdateGUIData clears it
        /// when parentSize applies under a parent.
        /// </summary>
        public bool fullScreen;
        
        /// <summary>
        /// Marks an ancestor that descendants store as boundObject during Init. The nearest bound
        /// ancestor wins.
        /// </summary>
        public bool isBound;
        
        public bool draggable;
        public bool scrollable;
        
        /// <summary>
        /// Set by subclasses once their one-time setup has run. UnloadAssetsInHyerarchy also does
        /// nothing until it is true.
        /// </summary>
        public bool initialized;
        
        public bool multiTouchEnabled;
        
        /// <summary>
        /// Init adds the parent's already-summed priority to this value, so the value grows with
        /// depth. Example: root 1, child 1+1=2, grandchild 2+1=3.
        /// </summary>
        public int priority = 1;
        /// <summary>
        /// Number of depth steps of sgController.distanceBetweenLayers this object sits in front of
        /// its parent.
        /// </summary>
        public int layersOnParent = 1;
        
        /// <summary>
        /// When true, guiPosition is an offset from the parent's absolute position. When false, the
        /// absolute position keeps the value copied at the start of UpdateGUIData.
        /// </summary>
        public bool relativePosition = true;
        /// <summary>
        /// Show activates this object only when it is true. Show also skips descendants whose value
        /// is false.
        /// </summary>
        public bool canShow = true;
        
        public bool drawGizmo = true;
        
        /// <summary>
        /// Together with initialized, lets UnloadAssetsInHyerarchy call UnloadAssets on this object
        /// and walk into its children.
        /// </summary>
        public bool unloadAssetsOnDestroy = true;
    }
    
    
    /// <summary>
    /// Class that contains different SGObject position in differents screen resolutions. 
    /// </summary>
    [Serializable]
    public class GuiPositions{
        public Vector2 guiPosition_IPhone4s;    //960x640
        public Vector2 guiPosition_IPhone5;     //1136x640
        public Vector2 guiPosition_IPadFull;    //2048x1536

        /// <summary>
        /// Picks one of three designed layouts by the value from Device.aspectRatio(): below 1.4,
        /// then below 1.6, then anything larger. It scales the chosen design coordinates by the
        /// ratio of the real screen to that design's resolution. Example: an aspect of 1.5 on a
        /// 1920x1280 screen scales guiPosition_IPhone4s (100,50) by 2 to get (200,100).
        /// </summary>
        public Vector2 position{
            get{
                float _aspect = Device.aspectRatio();
                if(_aspect < 1.4f){
                    return new Vector2(guiPosition_IPadFull.x * (Screen.width/2048f), guiPosition_IPadFull.y * (Screen.height/1536f));
                }else if(_aspect < 1.6f){
                    return new Vector2(guiPosition_IPhone4s.x * (Screen.width/960f), guiPosition_IPhone4s.y * (Screen.height/640f));
                }else{
                    return new Vector2(guiPosition_IPhone5.x * (Screen.width/1136f), guiPosition_IPhone5.y * (Screen.height/640f));
                }
            }
        }
    }

    
    /// <summary>
    /// Class that contains different SGObject size in differents screen resolutions. 
    /// </summary>
    [Serializable]
    public class GuiSizes{
        public Vector2 guiSize_IPhone4s;    //960x640
        public Vector2 guiSize_IPhone5;     //1136x640
        public Vector2 guiSize_IPadFull;    //2048x1536
        
        /// <summary>
        /// Uses the same aspect thresholds and scaling as GuiPositions.position, so a size and
        /// position set for one design stay in proportion on any screen of that shape.
        /// </summary>
        public Vector2 size{
            get{
                float _aspect = Device.aspectRatio();
                if(_aspect < 1.4f){
                    return new Vector2(guiSize_IPadFull.x * (Screen.width/2048f), guiSize_IPadFull.y * (Screen.height/1536f));
                }else if(_aspect < 1.6f){
                    return new Vector2(guiSize_IPhone4s.x * (Screen.width/960f), guiSize_IPhone4s.y * (Screen.height/640f));
                }else{
                    return new Vector2(guiSize_IPhone5.x * (Screen.width/1136f), guiSize_IPhone5.y * (Screen.height/640f));
                }
            }
        }
    }
    
    
    /// <summary>
    /// Defines the SGObject properties. It's initialized in the initializator, if SGObject properties dont exist it initializes with default values.
    /// </summary>
    public SGObject.Properties properties;
    /// <summary>
    /// Defines the position of the SGObject.
    /// </summary>
    public Vector2 guiPosition;
    /// <summary>
    /// Defines the diferents positions of the SGObject in different screens. 
    /// </summary>
    [SerializeField]
    public SGObject.GuiPositions guiPositions;
    /// <summary>
    /// Defines an absolute value of the guiPosition of the SGObject. It means that this values doesnt respect parent objects positions. This value doesn't take into account the parent.
    /// </summary>
    [NonSerialized]
    public Vector2 guiAbsolutePosition;
    /// <summary>
    /// Defines the point that is going to be used as pivot if the SGObject uses the rotation property. Default value is the superior left corner of the SGObject.
    /// </summary>
    public Vector2 guiPivot;
    /// <summary>
    /// Defines the size of the SGObject.
    /// </summary>
    public Vector2 guiSize;
    /// <summary>
    /// Defines the diferents size of the SGObject in different screens. 
    /// </summary>
    [SerializeField]
    public SGObject.GuiSizes guiSizes;

    /// <summary>
    /// Bool to know if the SGObject has the initial position setted, to know if we need to change the initial position we give to the object. E.g.: our game sprites.
    /// </summary>
    private bool initPos;
	
	/// <summary>
	/// Defines the rotation of the SGObject on grades.
	/// </summary>
	public float guiRotation;
	
	// DEBUG VISUAL
	protected Vector3 worldInitPoint = new Vector3();
	/// <summary>
	/// World-space bottom-right corner of the object's rectangle, set in UpdatePosition. It is used
	/// only for gizmos and for SGScroll's collider bounds.
	/// </summary>
	protected Vector2 worldEndPoint = new Vector2();
	protected Vector2 worldPivotPoint = new Vector2();
	// !DEBUG VISUAL
	
	/// <summary>
	/// Defines the distance on the Z axis, that the SGObject has to SGCamera.
	/// </summary>
	[NonSerialized]
	public float z_layer;
	/// <summary>
	/// Defines an SGParent if the SGObject is a child of an SGObject that has the property isBound. If we have an SGObject scrollable as parent of the element this SGObject is going to have the reference to the SGObject scrollable.
	/// </summary>
	[NonSerialized]
	public SGObject boundObject;
	
	/// <summary>
	/// Static reference to the SGController.
	/// </summary>
	public static SGController sgController;
	/// <summary>
	/// Defines the actual parent of the SGObject. 
	/// <seealso cref="parentSGObject"/>
	/// </summary>
	protected Transform parent;
	/// <summary>
	/// Defines the parent that is an SGOscene of the SGObject. 
	/// <seealso cref="parent"/>
	/// </summary>
	protected SGObject parentSGObject;

    /// <summary>
    /// Reused buffer for the screen-space point in UpdatePosition, so no new vector is built on
    /// every refresh.
    /// </summary>
    private Vector3 posInScreen = Vector3.zero;
    /// <summary>
    /// Parent priority that the last Init added to properties.priority.
    /// </summary>
    private int addedParentPriority;
    /// <summary>
    /// Callback that is invoked when this SGObject instance recieves a onTouchDown.
    /// </summary>
    public Action<SGEvent> OnTouchDownAction = delegate(SGEvent inputEvent) {
		
	};
	
    /// <summary>
    /// Callback that is invoked when this SGObject instance recieves a onTouchUp.
    /// </summary>
	public Action<SGEvent> OnTouchUpAction = delegate(SGEvent inputEvent) {
		
	};
	
    /// <summary>
    /// Callback that is invoked when this SGObject instance recieves a onTouchMove.
    /// </summary>
	public Action<SGEvent> OnTouchMoveAction = delegate(SGEvent inputEvent) {
		
	};
    
    /// <summary>
    /// Callback that is invoked when this SGObject instance recieves a onClick.
    /// </summary>
    public Action<SGEvent, SGEvent> OnClickAction = delegate(SGEvent downEvent, SGEvent upEvent) {
        
    };

    /// <summary>
    /// Callback that is invoked when this SGObject instance recieves a onScroll.
    /// </summary>
    public Action<SGEvent, SGEvent> OnScrollAction = delegate (SGEvent origEvent, SGEvent actualEvent) {
	
	};

    /// <summary>
    /// Callback that is invoked when this SGObject instance recieves a OnDrag.
    /// OnDrag works on three diferents states: 
    /// * Initial: Is the drag inital state, when you just put the finger on the screen and not move at all.
    /// * Move: when you move your finger in the screen, while you are still touching the screen and dragging.
    /// * End: when you have just raised your finger from the screen.
    /// </summary>
    public Func<SGEvent, SGEvent, bool> OnDragAction = delegate (SGEvent origEvent, SGEvent actualEvent) {
		// A false result tells SGScroll.OnDrag that the drag was not taken. Because that method
		// combines results with &&, a false here keeps children's OnDrag from running.
		return false;
	};
    
    
    /// <summary>
    /// World units per screen pixel on each axis at this object's depth. It is computed once while
    /// still zero, so a later change to z_layer does not recompute it.
    /// </summary>
    protected Vector3 unitaryDistance = Vector3.zero;

    /// <summary>
    /// Used to calulate the center of the SGObject.
    /// </summary>
    /// <value>Returns a Vector2 with the center of the SGObject.</value>
    /// <returns>A <c ref="Vector2"/> with the center of the SGObject.</returns>
    public Vector2 CenterAbsolute{
        get{
            // Returns the centre in bottom-up screen coordinates by flipping y against
            // Screen.height. Example: position (100,50), size (200,100) on a 640-high screen gives
            // (200, 640-100) = (200,540).
            return new Vector2(guiAbsolutePosition.x + guiSize.x * 0.5f, Screen.height - (guiAbsolutePosition.y + guiSize.y * 0.5f));
        }
    }
	
    /// <summary>
    /// Initializer of the SGObject. 
    /// </summary>
    private void Awake() {
        // The component starts disabled so that no per-frame callbacks run. SGScroll switches it
        // back on in Init.
        useGUILayout = false;
        enabled = false;
    }

    /// <summary>
    /// Destructor of the SGObject.
    /// </summary>
    protected virtual void OnDestroy(){
		// Assets are released before the fields are cleared, so overrides of UnloadAssets can
		// still reach properties and references. The delegates are set to null, so input methods
		// called after this throw.
		UnloadAssets();
		
		properties = null;
		guiPositions = null;
		guiSizes = null;

		OnTouchDownAction = null;
        OnTouchUpAction = null;
        OnTouchMoveAction = null;
        OnClickAction = null;
        OnScrollAction = null;
        OnDragAction = null;
		
		parent = null;
		parentSGObject = null;
		boundObject = null;
	}

    /// <summary>
    /// Main method of the initialization, this method calls all GUI initialization and everything that needs to be initialized in the SGObject.
    /// </summary>
    /// <remarks>It initializes all the childrens also.</remarks>
    public virtual void Init()
    {
        // The transform parent is read on every Init, so a reparented object picks up its new
        // parent on the next Init.
        parent = transform.parent;

        // logic for setting up our final position
        if (!initPos)
        {
            // The per-screen layout values are applied only on the first Init, so positions or
            // sizes set later through SetPosition or SetSize survive a second Init.
            guiPosition = guiPositions.position;
            guiSize = guiSizes.size;
            initPos = true;
        }

        // The controller reference is static and shared by every SGObject, so only the first Init
        // searches the scene for it. Later code uses its camera and layer distances without any
        // null check.
        if (sgController == null)
            sgController = (SGController)FindObjectOfType(typeof(SGController));

        if (properties == null)
            properties = new SGObject.Properties();

        // Both the GUI tag and the GUI layer must be defined in the project. Otherwise the tag
        // assignment throws and the layer lookup gives an invalid value.
        gameObject.tag = "GUI";
        gameObject.layer = LayerMask.NameToLayer("GUI");  
        gameObject.isStatic = false; 
        
        if(parent != null){
            parentSGObject = parent.GetComponent<SGObject>();
            
            if(parentSGObject != null){
                // The parent must already be initialised so that its properties exist. A later
                // Init replaces the parent priority added before instead of adding it again.
                properties.priority = parentSGObject.properties.priority + properties.priority - addedParentPriority;
                addedParentPriority = parentSGObject.properties.priority;
                
                // A bound parent becomes the bound object. Otherwise its own bound object is
                // inherited, so a scroll's reference reaches every nested descendant.
                if(parentSGObject.properties.isBound){
                    boundObject = parentSGObject;
                }else{
                    boundObject = parentSGObject.boundObject;
                }
            }
        }

        // We initialize our object
        UpdateSGObject();
        
        // We initialize all our childrens
        UpdateChildren();
    }

    /// <summary>
    /// This method is the logic for updating the SGObject everytime we need. 
    /// </summary>
    /// <remarks>
    /// It forces a change into the properties values or it changes the position of the object. Ehits it updates the SGObject inside the scene, and it re renders it.
    /// It doesn't update the childrens positions.
    /// </remarks>
    public void UpdateSGObject(){
        // Update our GUI data 
        // We need to go first because of if it's changing the transform properties so we can keep going to update our scene
        UpdateGUIData();
        
        // We update our object position
        // If the position was wrong it will be wrong so we need to update first our central core then we can update the positions of our viewers
        UpdatePosition();
        UpdateRotation();
        
        // We update the object render
        UpdateRender();
    }
    
    /// <summary>
    /// Method witch returns a bool to know if the object is visible. If the object is active in the hierarchy it return true, if not it returns false.
    /// </summary>
	public bool IsVisible(){
        // Returns false if this object or any ancestor is inactive.
        return gameObject.activeSelf && gameObject.activeInHierarchy;
    }
    
    /// <summary>
    /// Method to show the specific SGObject if it has the property canShow set to true.
	/// This method is useful to hide or show special SGObjects with all its childrens, or to change the visibility if one object. 
    /// </summary>
    public virtual void Show(){
			// Activates and refreshes this object before its children, because children read the
			// parent's size and absolute position when they update.
			if(properties.canShow){
				gameObject.SetActive(true);
					
				UpdateSGObject();
			}
			
            SGObject[] childrenSGObjects = GetComponentsInChildren<SGObject>(true);
            foreach(SGObject sgObj in childrenSGObjects){
                // The transform check is needed because GetComponentsInChildren also returns this
                // object's own component, which would otherwise call Show on itself again.
                if(sgObj.transform != transform && sgObj.properties.canShow){
                    sgObj.Show();
                }
            }
    }

    /// <summary>
    /// Function Enumeration to show an SGObject with collection
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowCoroutine()
    {
        // Does the same work as Show but yields a frame after activation, after the lookup and
        // after each child, which spreads the cost of a large tree over several frames.
        if (properties.canShow)
        {
            gameObject.SetActive(true);
            UpdateSGObject();
        }

        // Waits one frame before searching the children.
        yield return null;

        SGObject[] childrenSGObjects = GetComponentsInChildren<SGObject>(true);

        yield return null;

        foreach (SGObject sgObj in childrenSGObjects) 
        {
            if (sgObj.transform != transform && sgObj.properties.canShow)
            {
                sgObj.Show();

                yield return null;
            }
        }
    }
    
    /// <summary>
    /// Method to hide the specific SGObject even if it's a children of na opened SGObject. It also can be used to hide nested objects. e.g: Scrollables with alot of objects.
    /// </summary>
    public virtual void Hide(){
        // Deactivates first, then recurses into every descendant, including inactive ones,
        // skipping its own component returned by GetComponentsInChildren.
        gameObject.SetActive(false);
        
        SGObject[] childrenSGObjects = GetComponentsInChildren<SGObject>(true);
        foreach(SGObject sgObj in childrenSGObjects){
            if(sgObj.transform != transform){
                sgObj.Hide();
            }
        }
    }
	
    /// <summary>
    /// Change the SGObject position.
    /// </summary>
    public SGObject SetPosition(int x, int y){
        // Only the stored value changes. Call UpdateSGObject, or the parent's UpdateChildren, for
        // the change to reach the transform. The method returns this so calls can be chained.
        guiPosition.x = x;
        guiPosition.y = y;
        
        return this;
    }
    
    /// <summary>
    /// Change the SGObject size.
    /// </summary>
    public SGObject SetSize(int width, int height){
        // Only the stored size changes. UpdateGUIData may still override it when parentSize or
        // fullScreen is set.
        guiSize.x = width;
        guiSize.y = height;
		
		return this;
    }
	
    /// <summary>
    /// Change the SGObject position with a refence to the position as a Vector2.
    /// </summary>
    public SGObject SetPosition(Vector2 position){
        guiPosition = position;
        
        return this;
    }
    
    /// <summary>
    /// Change the SGObject rotation.
    /// </summary>
	public SGObject SetRotation(float grades){
		// Stores the angle; the next UpdateSGObject applies it.
		guiRotation = grades;
		
		return this;
	}
    
    /// <summary>
    /// Change the SGObject sicze with a refence to the position as a Vector2.
    /// </summary>
    public SGObject SetSize(Vector2 size){
        guiSize = size;
        
        return this;
    }

    /// <summary>
    /// Check if the current SGObject contains a reference position on the screen. e.g: If a user touches the screen or a mouse curosr is on the SGObject.
    /// </summary>
    public bool Contains(Vector2 mousePos){
        // Tests against guiAbsolutePosition, which counts y from the top of the screen, so
        // mousePos must use the same top-down coordinates. The comparisons are strict, so a point
        // exactly on an edge is outside.
        return guiAbsolutePosition.x < mousePos.x &&
            guiAbsolutePosition.y < mousePos.y &&
                mousePos.x < guiAbsolutePosition.x + guiSize.x &&
                    mousePos.y < guiAbsolutePosition.y + guiSize.y; 
    }
    
     
    /// <summary>
    /// Call every time the user press the SGObject in the touch screen.
    /// </summary>
    /// <remarks>
    /// This method has to override that is called from the super, this is an example to override to your need.
    /// </remarks>
    /// <param name="inputEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff.</param>
    /// <example>
    /// This is a simple use of this method: 
    /// <code>
    /// public override void OnTouchDown(SGEvent inputEvent) {
    ///    base.OnTouchDown(inputEvent);  
    ///    // Here starts your logic
    /// }
    /// </code>
    /// </example>
    public virtual void OnTouchDown(SGEvent inputEvent){
        // Always invokes the delegate, which starts as an empty method. Overrides that skip the
        // base call also skip any callback set on OnTouchDownAction.
        OnTouchDownAction.Invoke(inputEvent);
    }
    
     
    /// <summary>
    /// Call every time the user release the SGObject in the touch screen.
    /// </summary>
    /// <remarks>
    /// This method has to override that is called from the super, this is an example to override to your need.
    /// This method is the base method to make things on the SGObjects. E.g.: Take a photo from a camera.
    /// </remarks>
    /// <param name="inputEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff.</param>
    /// <example>
    /// This is a simple use of this method: 
    /// <code>
    /// public override void OnTouchUp(SGEvent inputEvent) {
    ///    base.OnTouchUp(inputEvent);  
    ///    // Here starts your logic
    /// }
    /// </code>
    /// </example>
    public virtual void OnTouchUp(SGEvent inputEvent){
        // Invokes OnTouchUpAction. SGScroll's override does not call this base method, so its own
        // callback never fires.
        OnTouchUpAction.Invoke(inputEvent);
    }


     
    /// <summary>
    /// Call every time the user take his finger out of the SGObject in the touch screen.
    /// </summary>
    /// <remarks>
    /// This method has to override that is called from the super, this is an example to override to your need.
    /// This method is the base method to make things on the SGObjects. E.g.: Hide a Button if the user is touching the screen and call his finger from the button.
    /// </remarks>
    /// <param name="inputEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff.</param>
    /// <example>
    /// This is a simple use of this method: 
    /// <code>
    /// public override void OnTouchMove(SGEvent inputEvent) {
    ///    base.OnTouchMove(inputEvent);  
    ///    // Here starts your logic
    /// }
    /// </code>
    /// </example>
    public virtual void OnTouchMove(SGEvent inputEvent){
        OnTouchMoveAction.Invoke(inputEvent);
    }


     
    /// <summary>
    /// This method is called when we recieve a click event.
    /// </summary>
    /// <remarks>
    /// This method has to override that is called from the super, this is an example to override to your need.
    /// This method is the base method to make things on the SGObjects. E.g.: Take a photo from a camera.
    /// </remarks>
    /// <param name="downEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff. The state of the SGEvent will be "BEGAN". </param>
    /// <param name="upEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff. The state of the SGEvent will be "ENDED".</param>
    /// <example>
    /// This is a simple use of this method: 
    /// <code>
    /// public override void OnClick(SGEvent downEvent, SGEvent upEvent) {
    ///    base.OnClick(downEvent, upEvent);  
    ///    // Here starts your logic
    /// }
    /// </code>
    /// </example>
    public virtual void OnClick(SGEvent downEvent, SGEvent upEvent){
        // Receives both the press event and the release event, so handlers can compare where the
        // touch began and ended.
        OnClickAction.Invoke(downEvent, upEvent);
    }

     
    /// <summary>
    /// This method is called when we recieve a scroll event. In this method we only recieve the actual and the first event of a scroll. This is useful to do easing in a scroll.
    /// </summary>
    /// <remarks>
    /// This method has to override that is called from the super, this is an example to override to your need.
    /// This method is the base method to make things on the SGObjects. E.g.: Scroll of an elements list.If you want to do easing of a scroll, you only need this method.
    /// </remarks>
    /// <param name="origEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff. This event is the first event of a scroll</param>
    /// <param name="actualEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff. the state of the SGEvent will be "MOVED" and contains the actual event of a scroll.</param>
    /// <example>
    /// This is a simple use of this method: 
    /// <code>
    /// public override void OnScroll(SGEvent origEvent, SGEvent actualEvent) {
    ///    base.OnScroll(origEvent, actualEvent);  
    ///    // Here starts your code
    /// }
    /// </code>
    /// </example>
    public virtual void OnScroll(SGEvent origEvent, SGEvent actualEvent){
        // Invokes OnScrollAction with the first event of the gesture and the current one. SGScroll
        // calls this after its disabled check.
        OnScrollAction.Invoke(origEvent, actualEvent);
    }

    /// <summary>
    /// This method is called when we recieve a drag event. OnDrag works on three diferents states: 
    /// * Initial: Is the drag inital state, when you just put the finger on the screen and not move at all.
    /// * Move: when you move your finger in the screen, while you are still touching the screen and dragging.
    /// * End: when you have just raised your finger from the screen.
    /// </summary>
    /// <remarks>
    /// This method has to override that is called from the super, this is an example to override to your need.
    /// This method is the base method to make things on the SGObjects. E.g.: Dragging an element inside a scroll.
    /// </remarks>
    /// <param name="origEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff. This event is the first event of a scroll</param>
    /// <param name="actualEvent"> An SGEvent. Contains all the information of the touch event. The position of the object, the state and other stuff. the state of the SGEvent will be "MOVED" and contains the actual event of a scroll.</param>
    /// <example>
    /// This is a simple use of this method: 
    /// <code>
    /// public override bool OnDrag(SGEvent origEvent, SGEvent actualEvent) {
    ///     bool isChildDragging = base.OnDrag(origEvent, actualEvent);  
    ///     if(!isChildDragging){
    ///         // Here starts your code
    ///     }
    ///
    ///     return false;
    /// }
    /// </code>
    /// </example>
	public virtual bool OnDrag(SGEvent origEvent, SGEvent actualEvent){	
		// Returns the callback's result. The default callback returns false.
		return OnDragAction.Invoke(origEvent, actualEvent);
	}
	
    /// <summary>
    /// Method used to update the render of our SGObject. Also used to change sprites textures for the different devices.
    /// </summary>
    /// <returns>true if we need to do super.UpdateRender(); in the childs that are extending from this class.</returns>
    public virtual bool UpdateRender(){
        // The base has nothing to draw and returns false. Subclasses use the return value to
        // decide whether to carry on with their own render work.
        return false;
    }
    
   
    
    /// <summary>
    /// Method to update our gui date. The gui data includes our guiSize, guiPosition, guiAbsolutePosition.
    /// </summary>
    private void UpdateGUIData(){
		// Initialization
		guiAbsolutePosition = guiPosition;
		
		// We need to calculate the Size and Position of our object
		// We check if our object change it's size, if we change our size we need to keep going calculating our position
		if(properties.parentSize){
			// With a parent, the object fills the parent exactly at local (0,0), and fullScreen is
			// forced off so the next block cannot replace that size.
			if(parentSGObject != null){
				guiPosition = Vector2.zero;
				guiSize = new Vector2(parentSGObject.guiSize.x, parentSGObject.guiSize.y);
                
				// Might be fullScreen. We cannot have fullScreen and parentSize at the same time
				// This is for the background case or a panel case that is going to keep parent size only
				properties.fullScreen = false;
			}else{
				// We will be fullScreen
				// This case is if we dont have a parentSGObject because we are the main parent
				properties.fullScreen = true;
			}
		}
        
        // We check to make our object fullScreen again
        if(properties.fullScreen){
			// Example: a 1136x640 screen gives a size of 1138x642.
			guiSize = new Vector2(Screen.width + 2, Screen.height + 2);
		}
		
		// We know there is an parentSGObject to work on postioning
		if(parentSGObject != null){
			if(properties.centerX){
                // Centres within the parent's size. Example: a parent 400 wide and a child 100
                // wide gives x = (400-100)*0.5 = 150.
                guiPosition.x = (parentSGObject.guiSize.x - guiSize.x) * 0.5f;
			}
            
			if(properties.centerY){
                guiPosition.y = (parentSGObject.guiSize.y - guiSize.y) * 0.5f;
			}
            
            // The parent's absolute position must be current. That holds because parents update
            // before children in Init, Show and UpdateElementsPosition.
            if(properties.relativePosition){
                guiAbsolutePosition = guiPosition + parentSGObject.guiAbsolutePosition;
            }
			
            // Each child sits closer to the camera than its parent. Example: parent z 10,
            // layersOnParent 1, distanceBetweenLayers 0.5 gives 9.5.
            z_layer = parentSGObject.z_layer - properties.layersOnParent * sgController.distanceBetweenLayers;
			
		}else{
			if(properties.centerX){
                // Without an SGObject parent, centring is done against the full screen.
                guiPosition.x = (Screen.width - guiSize.x) * 0.5f;
			}
            
			if(properties.centerY){
                guiPosition.y = (Screen.height - guiSize.y) * 0.5f;
			}
            
            guiAbsolutePosition = guiPosition;
            
			// A root object is placed at the camera's z plus the controller's initial distance and
			// the near clip plane, so it is drawn in front of that plane.
			z_layer = sgController.camera.transform.position.z + sgController.initDistanceToCamera + sgController.camera.nearClipPlane;
        }
        
		// The depth used here belongs to the first refresh. The world distance across the whole
		// screen at that depth, divided by the pixel count, gives world units per pixel. Example:
		// 20 world units over 1000 pixels gives 0.02.
		if(unitaryDistance == Vector3.zero){
			unitaryDistance = sgController.camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, z_layer)) -        
                sgController.camera.ScreenToWorldPoint(new Vector3(0, 0,  z_layer)); 
			unitaryDistance.x = unitaryDistance.x/Screen.width;
			unitaryDistance.y = unitaryDistance.y/Screen.height;
		}
    }
    
	 
    /// <summary>
    /// Method to update position of SGObjects based on worl position instead of screen position.
    /// </summary>
    private void UpdatePosition(){	
		// Converts the top-left corner from top-down gui coordinates to Unity's bottom-up screen
		// coordinates by subtracting y from Screen.height.
		posInScreen.Set(guiAbsolutePosition.x, Screen.height - guiAbsolutePosition.y, z_layer);
		worldInitPoint = sgController.camera.ScreenToWorldPoint(posInScreen); 
		// The bottom-right corner is found by adding width and subtracting height in world units,
		// since world y grows upward while gui y grows downward.
		worldEndPoint.Set(worldInitPoint.x + guiSize.x * unitaryDistance.x, worldInitPoint.y - guiSize.y * unitaryDistance.y);
		
		worldInitPoint.z = z_layer;
		
		// The transform is placed at the top-left corner, not the centre, so child renderers and
		// colliders must be offset from that point.
		transform.position = worldInitPoint;
    }
    
    private void UpdateRotation(){
		// The pivot is measured from the top-left corner, with y negated to match world axes. The
		// object then turns about the z axis through that point by guiRotation degrees, from no
		// rotation, so repeated updates do not add up.
		worldPivotPoint = worldInitPoint + new Vector3(guiPivot.x * unitaryDistance.x, -guiPivot.y * unitaryDistance.y);
		transform.rotation = Quaternion.identity;
		transform.RotateAround(new Vector3(worldPivotPoint.x, worldPivotPoint.y, z_layer), Vector3.forward, guiRotation);
    }
    
	/// <summary>
	/// Method that search and initializes all the first level SGObject childrens.
	/// </summary>
	public void InitializeChildren()
	{
		// Initialises only direct children, including inactive ones. Each child's Init then
		// updates its own direct children in turn.
		SGObject[] childrenSGObjects = FindChildrens(true);
		foreach(SGObject sgObj in childrenSGObjects)
			sgObj.Init();
	}

    /// <summary>
    /// Method to update all the SGObjects without reinitialize.
    /// </summary>
	public void UpdateChildren(){
        // Refreshes direct children only. Deeper levels are not touched unless a child's
        // UpdateSGObject override does so.
        SGObject[] childrenSGObjects = FindChildrens(true);
        foreach(SGObject sgObj in childrenSGObjects)
            sgObj.UpdateSGObject();
    }

    /// <summary>
    /// Method to update all the SGObjects without reinitialize at different hierarchical level. this Method don't reinitialize deep node of hierarchy.
    /// </summary>
    public void UpdateChildrenHierarchy(){
        // Refreshes every active descendant in hierarchy order, so parents come before their
        // children. Inactive descendants are skipped.
        SGObject[] childrenSGObjects = GetComponentsInChildren<SGObject>();
        foreach(SGObject sgObj in childrenSGObjects){
            if(sgObj.transform != transform){
                sgObj.UpdateSGObject();
            }
        }
    }

    /// <summary>
    /// Method to delete all the children in first level.
    /// </summary>
    /// <param name="force">
    /// If force is true, it will delete the childrens immediately.
    /// If force is false, it will delete the childrens on the next loop instance.
    /// </param>
    public void DeleteChildren(bool force)
	{
		// Only direct SGObject children are affected. Destroy defers removal to the end of the
		// frame, while DestroyImmediate removes them before the loop goes on.
		SGObject[] childrenSGObjects = FindChildrens(true);
		if(force){
			foreach(SGObject sgObj in childrenSGObjects)
				DestroyImmediate(sgObj.gameObject);
		}else{
			foreach(SGObject sgObj in childrenSGObjects)
				Destroy(sgObj.gameObject);
		}
	}
    
    /// <summary>
    /// Method to search a specific SGObject in the children of the object.
    /// </summary>
    public T FindChild<T>(string name) where T : SGObject
    { 
        // Looks up a child transform by name and returns null if there is no such child or it
        // lacks a component of type T.
        Transform child = transform.FindChild(name);
        if (child != null)
            return child.GetComponent<T>();
        
        return null;
    }
    
    /// <summary>
    /// Method to search a specific SGObject in the children of the object.
    /// </summary>
    public SGObject FindChild(string name)
    { 
        Transform child = transform.FindChild(name);

        if (child != null)
            return child.GetComponent<SGObject>();
        
        return null;
    }
    
    /// <summary>
    /// Method to search all the SGObject childrens of the object.
    /// </summary>
    public SGObject[] FindChildrens(bool includeInactive)
    {
        List<SGObject> childrenSGObjects = new List<SGObject>();
        
        // GetComponentsInChildren returns the whole subtree, including this object. The parent
        // test keeps only direct children and keeps their hierarchy order.
        SGObject[] gameObjectsSGObjects = GetComponentsInChildren<SGObject>(includeInactive); 
        foreach(SGObject sgObj in gameObjectsSGObjects){
            if(sgObj.transform.parent != transform){
                continue;
            }
            
            childrenSGObjects.Add(sgObj);
        }
        
        return childrenSGObjects.ToArray();
    }
    
    /// <summary>
    /// Method to search all the SGObject childrens of the object.
    /// </summary>
    public T[] FindChildrens<T>(bool includeInactive) where T : SGObject
    {
        List<T> childrenSGObjects = new List<T>();
        
        // Generic form of the direct-children filter. It matches components assignable to T.
        T[] gameObjectsSGObjects = GetComponentsInChildren<T>(includeInactive); 
        foreach(T sgObj in gameObjectsSGObjects){
            if(sgObj.transform.parent != transform){
                continue;
            }
            
            childrenSGObjects.Add(sgObj);
        }
        
        return childrenSGObjects.ToArray();
    }

    /// <summary>
    /// Method to search all the SGObject childrens of a hierarchical objct.
    /// </summary>
    public T[] FindChildrensInHierarchy<T>(bool includeInactive) where T : SGObject
    {
        // Includes every matching descendant and also this object itself when it is a T.
        return GetComponentsInChildren<T>(includeInactive); 
    }

    /// <summary>
    /// Method to get all the assets of one SGObject and destroy everything of the scene in every childrens.
    /// </summary>
    public virtual void UnloadAssets(){
        
    }
    
    /// <summary>
    /// Method to get all the assets of the SGObject and all the childrens and destroy everything in the scene.
    /// </summary>
    public void UnloadAssetsInHyerarchy(){
        // Recursion stops at any object that is uninitialised or has unloadAssetsOnDestroy off,
        // and that object's subtree is skipped.
        if(properties != null && properties.initialized && properties.unloadAssetsOnDestroy){
            UnloadAssets();
            
            SGObject[] childrenSGObjects = FindChildrens(true);
            foreach(SGObject sgObj in childrenSGObjects){
                if(sgObj.transform != transform){
                    sgObj.UnloadAssetsInHyerarchy();
                }
            }
        }
    }
    
    private void OnDrawGizmos(){
        // Draws the rectangle from the world corners saved by the last UpdatePosition, at the
        // object's depth. The box lags behind until the next refresh.
        if(properties.drawGizmo){
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(new Vector3(worldInitPoint.x, worldInitPoint.y, z_layer), new Vector3(worldEndPoint.x, worldInitPoint.y, z_layer));
            Gizmos.DrawLine(new Vector3(worldEndPoint.x, worldInitPoint.y, z_layer), new Vector3(worldEndPoint.x, worldEndPoint.y, z_layer));
            Gizmos.DrawLine(new Vector3(worldEndPoint.x, worldEndPoint.y, z_layer), new Vector3(worldInitPoint.x, worldEndPoint.y, z_layer));
            Gizmos.DrawLine(new Vector3(worldInitPoint.x, worldEndPoint.y, z_layer), new Vector3(worldInitPoint.x, worldInitPoint.y, z_layer));
        }
    }
}
