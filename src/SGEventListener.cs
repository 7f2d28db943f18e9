/*
 * Contract for pointer input from the mouse or touch. Press and release arrive as single events.
 * While one pointer is held, updates arrive as a scroll or a drag, depending on how far it moved.
 * A quick press and release also yields a click that carries both events.
 */
using UnityEngine;

public interface SGEventListener {
	
	//press the mouse button down or presses the display
	void OnTouchDown(SGEvent inputEvent);

	//releases the mouse button or releases the display
	void OnTouchUp(SGEvent inputEvent);

	//occurs after quick on/up pair.
	void OnClick(SGEvent downEvent, SGEvent upEvent);

	//invoked between touchDown and touchUp when only one pointer is onscreen (really one touch) and enough movement is detected.
	//in case of using the mouse origEvent is null
	void OnScroll(SGEvent origEvent, SGEvent actualEvent);

	//invoked between touchDown and touchUp when only one pointer is onscreen (really one touch) and didn't move enough to register as a swipe
	//origEvent contains the touchDown event and actualEvent contains the most recent movement event
	//in case of using the mouse origEvent is null
	void OnDrag(SGEvent origEvent, SGEvent actualEvent);
}
