/*
 * Lays out its direct SGObject children as a sorted vertical or horizontal list and moves them as
 * the user drags. When the finger lifts, the list keeps moving and slows to a stop. A first Init
 * adds a collider and kinematic rigidbody, gathers and sorts the items, and initialises them.
 * Later Init calls only reposition. Touch, click and drag events go to the item that
 * sgController.GetNextHitObject returns. Scroll events update scrollPosition and start
 * EaseCoroutine, which measures the finger speed while the touch lasts and then keeps moving the
 * list with a slowing offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Class that represents a scrollable object. A list of objects that can be scrolled. It can be initialized as an horizontal scrollable or a vertical one.
/// </summary>
public class SGScroll : SGObject {
	#region Members
    /// <summary>
    /// Defines if the scroll is an horizontal one. By default it will set to false and it will be vertical.
    /// </summary>
	public bool horizontalScroll;
	
	/// <summary>
	///  Defines if the scroll has an initial position. In case of scrolling we will use it as well to make the position after the scroll happens.
	/// </summary>
	public Vector2 initScrollPosition = Vector2.zero;
	/// <summary>
	/// Defines the position of the scroll. It will be changed deppending on the position of the fingers of the user and on the event that is triggering the scroll. ie: In a vertical scroll it cannot ve modified on the X parameter.
	/// </summary>
	public Vector2 scrollPosition = Vector2.zero;

	/// <summary>
	/// Defines the initial margin, It is the space between the first element of the scroll and the top corner of the scroll. It is usefull to nest scrolls, or to make the first element not stick on the corner.
	/// </summary>
	public float initMargin = 10;
	/// <summary>
	/// Defines the magin between objects. It will give a space between the elements of the scroll.
	/// </summary>
	public float marginBetweenItems = 10;
	/// <summary>
	/// Defines the end margin, It is the space between the last element of the scroll and the bottom corner of the scroll.
	/// </summary>
	public float endMargin = 10;
	
	/// <summary>
	/// Defines the actuall size of the scroll.
	/// </summary>
	private Vector2 scrollSize = Vector2.zero;

	/// <summary>
	/// Defines the actuall list of items of the object.
	/// </summary>
	public List<SGObject> items;
	/// <summary>
	/// Defines the actual item touched of the scroll in case of dragging an element inside.
	/// </summary>
	private SGObject dragTouched;
	
	/// <summary>
	/// Defines a function to sort the objects. By default is sorted by name.
	/// </summary>
	private Func<SGObject, SGObject, int> SortFunction = delegate(SGObject a, SGObject b){ return a.name.CompareTo(b.name); };
	
	/// <summary>
	/// Defines the actual size of the scroll.
	/// </summary>
	private Vector2 itemsSize;

    /// <summary>
    /// Variable to know if the easeing effect is over.
    /// </summary>
	private bool easeing = false;
    /// <summary>
    /// Variable to capture the speed of the scroll. We will be using it to know the final speed of a scroll.
    /// </summary>
	private float easySpeed = 0;
    /// <summary>
    /// Variable to know if it is scrolling. 
    /// </summary>
    private bool scrolling = false;

    /// <summary>
    /// Defines the initial position of scroll easing effect.
    /// </summary>
	private Vector2 initSpeedPosition = new Vector2();
    /// <summary>
    /// Defines the end position of scroll easing effect.
    /// </summary>
	private Vector2 endSpeedPosition = new Vector2();

	/// <summary>
	/// Defines the initial position of scroll easing.
	/// </summary>
	private Vector2 initPosEase = new Vector2();
    /// <summary>
    /// Defines the end position of scroll easing.
    /// </summary>
	private Vector2 endPosEase = new Vector2();
	#endregion
	
	
	#region Inherited
    /// <summary>
    /// Destructor of the scroll object.
    /// </summary>
	protected override void OnDestroy(){
		// The base releases assets and callbacks first. Then the item list is emptied, which needs
		// Init to have created it.
		base.OnDestroy();
		
		items.Clear();
		items = null;
		
		dragTouched = null;
		SortFunction = null;
	}
	
    /// <summary>
    /// Initialization of the SGScroll object.
    /// </summary>
    public override void Init(){
        // One-time setup guarded by properties.initialized. Repeated Init calls skip to the final
        // layout step.
        if (!properties.initialized)
        {
            base.Init();

            // We initialize our Scroll final component
            gameObject.AddComponent<BoxCollider>();
            // The transform sits at the top-left corner, so the box centre is offset by half the
            // width to the right and half the height down. The box has zero depth.
            gameObject.GetComponent<BoxCollider>().center = new Vector3((worldEndPoint.x - worldInitPoint.x) / 2, -(worldInitPoint.y - worldEndPoint.y) / 2, 0);
            gameObject.GetComponent<BoxCollider>().size = new Vector3(worldEndPoint.x - worldInitPoint.x, worldInitPoint.y - worldEndPoint.y, 0);

            // The kinematic, gravity-free rigidbody gives the collider a body without physics
            // moving the object.
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;

            // Must exist before InitializeChildren. ReloadItemsList replaces it with a fresh list
            // in any case.
            items = new List<SGObject>();
            ReloadItemsList();

            properties.scrollable = true;
            properties.initialized = true;

            // Re-enables the component that SGObject.Awake disabled, so coroutines and per-frame
            // callbacks can run.
            enabled = true;

			// We initialize all our childrens
			InitializeChildren();
        }

        // Runs on every Init, so calling Init again relays out the items from the current
        // scrollPosition.
        UpdateElementsPosition();
	}
	#endregion
	
	
	#region Member Functions
    /// <summary>
    /// Method to reset all the scroll.
    /// </summary>
    public void ResetScroll()
    {
        // After clearing, UpdateElementsPosition finds no items and does nothing, so existing
        // child objects stay where they are until UpdateScrollList.
        items.Clear();
        dragTouched = null;

        ResetScrollPosition();
    }

    /// <summary>
    /// Method to update all the object list of the Scroll
    /// </summary>
	public void UpdateScrollList()
    {
        // Children are initialised before the list is rebuilt and laid out, so their sizes and
        // properties are ready when positions are computed.
        InitializeChildren();
		ReloadItemsList();
		
		UpdateElementsPosition();
    }
    
    /// <summary>
    /// Method to Override the delegate to change the position of its children. 
    /// E.g: We have a scroll of galleries, we can change the position ascendant or descendant.
    /// After reordering or relocating the object we have to call the UpdateScrollList() to reorder the items inside.
    /// <seealso cref="UpdateScrollList()"/>
    /// </summary>
    public void SetShortDelegate(Func<SGObject, SGObject, int> newShortAction)
    {
        // The new order takes effect only on the next ReloadItemsList, which UpdateScrollList
        // calls.
        this.SortFunction = newShortAction;
    }

	/// <summary>
	/// Method Override OnClick to manage clicks on the childrens.
	/// </summary>
	public override void OnClick(SGEvent downEvent, SGEvent upEvent){
		// Forwards the click to one item and does not call the base, so OnClickAction on the
		// scroll itself never fires.
		SGObject hittedObject = sgController.GetNextHitObject(properties.priority);
		if(hittedObject != null){
            hittedObject.OnClick(downEvent, upEvent);    
        }
    }
	
	/// <summary>
	/// Method Override OnTouchDown to manage touch down on the childrens.
	/// </summary>
	public override void OnTouchDown(SGEvent inputEvent){
		// A new touch stops any running glide. EaseCoroutine checks this flag before each step.
		easeing = false;
		
		// Saves the offset where the drag starts. SetScrollPosition adds the finger movement to
		// this value.
		initScrollPosition = scrollPosition;
		
		SGObject hittedObject = sgController.GetNextHitObject(properties.priority);
		if(hittedObject != null){
			hittedObject.OnTouchDown(inputEvent);
		}
	}

	/// <summary>
	/// Method Overide OnTouchUp to manage touch up on the childrens.
	/// </summary>
	public override void OnTouchUp(SGEvent inputEvent){
		// The item picked by the last drag gets the release even if the finger is no longer over
		// it. The item found now also gets it, so one item can receive two touch-ups.
		if(dragTouched != null){
			dragTouched.OnTouchUp(inputEvent);
		}

		SGObject hittedObject = sgController.GetNextHitObject(properties.priority);
		if(hittedObject != null){
			hittedObject.OnTouchUp(inputEvent);
		}
		
		// Ends the speed sampling in EaseCoroutine, which then starts the glide using the last
		// measured speed.
		scrolling = false;
	}
	
	/// <summary>
	/// Method Overide OnScroll to manage scroll of the scroll object.
	/// </summary>
    public override void OnScroll(SGEvent origEvent, SGEvent inputEvent) {
        // A disabled scroll ignores the gesture and does not invoke OnScrollAction.
        if (properties.disabled) {
            return;
        }

        base.OnScroll(origEvent, inputEvent);
		
		// Saves the gesture points. EaseCoroutine later pushes endPosEase forward and reuses both
		// to keep moving the list.
		initPosEase.Set(origEvent.position.x, origEvent.position.y);
		endPosEase.Set(inputEvent.position.x, inputEvent.position.y);
        
        SetScrollPosition(origEvent.position, inputEvent.position);

        // We start our easing after a scroll
        if(!scrolling){
			scrolling = true;
			
            // Only one coroutine runs per gesture. The flag stays set until OnTouchUp clears it.
            StartCoroutine(EaseCoroutine());
        }
    }
	
	/// <summary>
	/// Method Overide OnDrag to manage drag on the childrens.
	/// </summary>
    public override bool OnDrag(SGEvent origEvent, SGEvent inputEvent) {
        if (properties.disabled) {
            return false;
        }
        // Combined with && below, so an item's OnDrag runs only when this scroll's own callback
        // returned true.
        bool childrenDrag = base.OnDrag(origEvent, inputEvent);

        switch (inputEvent.dragState) {
            case SGEvent.DRAG_STATE.INIT:
				// The target item is chosen when the drag starts and chosen again at the end. Move
				// events go to the item stored at the start.
				dragTouched = sgController.GetNextHitObject(properties.priority);

                if (dragTouched != null) {
                    childrenDrag = childrenDrag && dragTouched.OnDrag(origEvent, inputEvent);
                }
                break;
            case SGEvent.DRAG_STATE.MOVE:
                if (dragTouched != null) {
                    childrenDrag = childrenDrag && dragTouched.OnDrag(origEvent, inputEvent);
                }
                break;
            case SGEvent.DRAG_STATE.END:
				dragTouched = sgController.GetNextHitObject(properties.priority);

                if (dragTouched != null) {
                    childrenDrag = childrenDrag && dragTouched.OnDrag(origEvent, inputEvent);
                }
                break;
        }

        return childrenDrag;
    }
	#endregion
	
	
	#region Public Methods
    /// <summary>
    /// Method to update and reorder all the elements that the scroll has inside with modified positions.
    /// </summary>
	public void UpdateElementsPosition(){
        // An empty list leaves scrollSize and every child unchanged.
        if(items.Count > 0){
            if(!horizontalScroll){
                // The first item starts at scrollPosition pushed down by initMargin. Vector2.up
                // raises y, which is downward in gui coordinates.
                items[0].guiPosition = scrollPosition + (Vector2.up * initMargin);
                for (int i = 1; i < items.Count; i++) {
                    items[i].properties.relativePosition = true;
                    items[i].guiPosition.x = items[0].guiPosition.x;
					// Each item is stacked after the previous one. Example: first at y 10 with
					// height 100 and a margin of 10 puts the second at 120.
					items[i].guiPosition.y = (items[i - 1].guiPosition.y + items[i - 1].guiSize.y) + marginBetweenItems;
				}
                
                // Records where the last item ends. This is kept separately from the margin-based
                // total that getScrollSize returns.
                scrollSize.y = items[items.Count-1].guiPosition.y + items[items.Count-1].guiSize.y;
				
              	for (int i = 0; i < items.Count; i++) {
                    // An item stays active while any part could overlap the view, with one
                    // item-length of slack on each side. Example: view 400, item 100 is active for
                    // y between -100 and 500, both ends excluded. Only active items are refreshed.
                    if(items[i].guiPosition.y > (-items[i].guiSize.y) && items[i].guiPosition.y < (guiSize.y + items[i].guiSize.y)){
                        if(!items[i].gameObject.activeSelf){
                            items[i].gameObject.SetActive(true);
                        }
                        
                        items[i].UpdateSGObject();
						items[i].UpdateChildrenHierarchy();
                    }else{
                        if(items[i].gameObject.activeSelf){
                            items[i].gameObject.SetActive(false);
                        }
                    }	
				}
            }else{
                // Horizontal layout mirrors the vertical one along x, starting initMargin from the
                // left.
                items[0].guiPosition = scrollPosition + new Vector2(initMargin, 0);
                for (int i = 1; i < items.Count; i++) {
                    items[i].properties.relativePosition = true;
                    items[i].guiPosition.y = items[0].guiPosition.y;
					items[i].guiPosition.x = (items[i - 1].guiPosition.x + items[i - 1].guiSize.x) + marginBetweenItems;
				}
                
                scrollSize.x = items[items.Count-1].guiPosition.x + items[items.Count-1].guiSize.x;
                
              	for (int i = 0; i < items.Count; i++) {
                    if(items[i].guiPosition.x > (-items[i].guiSize.x) && items[i].guiPosition.x < (guiSize.x + items[i].guiSize.x)){
                        if(!items[i].gameObject.activeSelf){
                            items[i].gameObject.SetActive(true);
                        }
                        
                        items[i].UpdateSGObject();
                        items[i].UpdateChildrenHierarchy();
                    }else{
                        if(items[i].gameObject.activeSelf){
                            items[i].gameObject.SetActive(false);
                        }
                    }	
				}
            }
		}
	}

    /// <summary>
    /// Method to set the Scroll Position of the scroll with an static end position.
    /// </summary>
    public void SetScrollPosition(Vector2 endPosition) {
        // Recomputes the content length each time, so items added or resized since the last call
        // are counted.
        itemsSize = getScrollSize();
		
        if(horizontalScroll){
            // Clamps into [-(content - view), 0] only when the content is longer than the view.
            // Otherwise the requested offset is taken as given. Example: content 1000, view 400
            // clamps -700 to -600.
            scrollPosition.x = (itemsSize.x > guiSize.x) ? (Mathf.Clamp(endPosition.x, -(itemsSize.x - guiSize.x), 0)) : (endPosition.x);
        }else{
            scrollPosition.y = (itemsSize.y > guiSize.y) ? (Mathf.Clamp(endPosition.y, -(itemsSize.y - guiSize.y), 0)) : (endPosition.y);
        }

		UpdateElementsPosition();
    }
	
    /// <summary>
    /// Method to set the Scroll Position of the scroll with the initial point of the scroll and the end position of it. (Loop called).
    /// </summary>
	public void SetScrollPosition(Vector2 origEventPosition, Vector2 inputEventPosition){
		if(!horizontalScroll){
			// The new offset is the saved start offset plus the finger's travel. The work is
			// skipped when that equals the current offset, and nothing moves when the content fits
			// inside the view.
			if(scrollPosition.y != (initScrollPosition.y + (inputEventPosition.y - origEventPosition.y))){
				itemsSize = getScrollSize();
				
				if(itemsSize.y > guiSize.y){
	                // Example: start offset -100 and a drag from y 300 to 200 gives -200.
	                scrollPosition.y = (initScrollPosition.y + inputEventPosition.y - origEventPosition.y);
	
	                // 0 keeps the first item at its margin. -(content - view) stops the last item
	                // at the bottom edge.
	                if(scrollPosition.y > 0){
	                    scrollPosition.y = 0;
	                }else if(scrollPosition.y < -(itemsSize.y - guiSize.y)){
	                    scrollPosition.y = -(itemsSize.y - guiSize.y);
	                }
				}
			}
		}else{
			if(scrollPosition.x != (initScrollPosition.x + (inputEventPosition.x - origEventPosition.x))){
				itemsSize = getScrollSize();
				
				if(itemsSize.x > guiSize.x){
                    scrollPosition.x = initScrollPosition.x + (inputEventPosition.x - origEventPosition.x);

                    if(scrollPosition.x > 0){
                        scrollPosition.x = 0;
                    }else if(scrollPosition.x < -(itemsSize.x - guiSize.x)){
                        scrollPosition.x = -(itemsSize.x - guiSize.x);
                    }
				}
			}
		}
		
		UpdateElementsPosition();
	}
	
    /// <summary>
    /// Method to reset the scroll position of every element in the scroll to zero.
    /// </summary>
    public void ResetScrollPosition() {
        // Uses the clamping overload, so with short content the offset becomes exactly zero.
        SetScrollPosition(Vector2.zero);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Method to get the actual size of the scroll.
    /// </summary>
    private Vector2 getScrollSize()
    {
        // Adds sizes on both axes whatever the direction, and the caller reads only the axis it
        // needs. Example: three items 100 high with all margins 10 give 10 + 3×(100+10) - 10 + 10
        // = 340.
        if(items.Count > 0){
            Vector2 size = new Vector2(0, 0);
            
            size.x += initMargin;
            size.y += initMargin;
            
            foreach (SGObject sgObj in items) {
                size.x += sgObj.guiSize.x;
                size.x += marginBetweenItems;
                 
                size.y += sgObj.guiSize.y;
                size.y += marginBetweenItems;
            }
            // Removes the gap counted after the last item, leaving n-1 gaps between n items.
            size.x -= marginBetweenItems;
            size.y -= marginBetweenItems;
            
            size.x += endMargin;
            size.y += endMargin;

            return size;
        }
        
        return Vector2.zero;
    }
    
    /// <summary>
    /// Method that simulates a click on an object: a touch down, a short wait, a touch up and the click.
    /// Usefull if we want to call a click method programmatically.
    /// </summary>
    private IEnumerator SimulateClick(SGObject obj, SGEvent downEvent, SGEvent upEvent){
        // The down event, the wait and then the up event come before the click, matching the order
        // a real tap follows.
        obj.OnTouchDown(downEvent);
        yield return new WaitForSeconds(0.1f);
        obj.OnTouchUp(upEvent);
        obj.OnClick(downEvent, upEvent);
    }

    /// <summary>
    /// Corutine that makes an easeing in a scroll.
    /// </summary>
    private IEnumerator EaseCoroutine() {
        // While the finger is down, the scroll offset is sampled every 0.01 seconds of SGTime to
        // keep its latest speed.
        while (scrolling) {
            initSpeedPosition.Set(scrollPosition.x, scrollPosition.y);

            yield return StartCoroutine(SGTime.WaitForSeconds(0.01f));

			endSpeedPosition.Set(scrollPosition.x, scrollPosition.y);
			
			if(scrolling){
			 	// The speed is measured along the scroll axis in units per second. Example: moving
			 	// 20 units in 0.01 seconds gives 2000.
			 	easySpeed = horizontalScroll ? ((endSpeedPosition.x - initSpeedPosition.x) / 0.01f) : ((endSpeedPosition.y - initSpeedPosition.y) / 0.01f);
			}
        }

        // The glide starts here. OnTouchDown or StopEasing can clear this flag to end it early.
        easeing = true;

        float actualTime = 0;
        float factor = 0;
        while (easeing && factor < 1) {
            // The easing progress comes from SGEquations over a 0.7 second span with EaseOutExpo.
            // The loop ends when it reaches 1.
            factor = SGEquations.ChangeFloat(actualTime, 0, 1, 0.7f, SGEquations.Ease.EaseOutExpo);

            // Each step adds speed × (1 - factor) × 0.01 along the axis. Example: speed 2000 at
            // factor 0 moves 20 units, and the step shrinks toward zero as factor nears 1.
            endPosEase = endPosEase + ((horizontalScroll ? Vector2.right : Vector2.up) * (easySpeed * (1f - factor))) * 0.01f;
            yield return StartCoroutine(SGTime.WaitForSeconds(0.005f));

            actualTime += 0.005f;

            // Checked again after the wait, since a new touch may have stopped the glide during
            // it.
            if (easeing) {
                SetScrollPosition(initPosEase, endPosEase);
            }
        }
    }
	
    /// <summary>
    /// Method to stop all the easing of a scroll if needed.
    /// </summary>
	public void StopEasing(){
		// Only the glide phase checks this flag. Speed sampling keeps running until OnTouchUp
		// clears scrolling.
		easeing = false;
	}

    #endregion
	
    #region Getters
    /// <summary>
    /// Used to get the items inside the scroll object.
    /// </summary>
    /// <returns>
    /// Returns item.
    /// </returns>
	public List<SGObject> GetItems(){
		return items;
	}
	
    #endregion

    #region Init_Methods
    /// <summary>
    /// Loads items into item list basically done on the object initialization.
    /// </summary>
    private void ReloadItemsList(){
        // Clean our items every time for if we have changed the list of items
        items = new List<SGObject>();
        
        // Reorder our list depending on the sort function
        foreach (SGObject sgObj in FindChildrens(true)) {
            // Children the scroll turned off out of view stay items; a child hidden with canShow
            // off is left out.
            if (sgObj.properties.canShow) {
                items.Add(sgObj);
            }
        }
        // Sorts through a wrapper that reads SortFunction at call time. The default compares names
        // as strings, so "item10" sorts before "item2".
        items.Sort(delegate(SGObject p1, SGObject p2) { return SortFunction(p1, p2); });
    }  
    #endregion
}
