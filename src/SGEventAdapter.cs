/*
 * Implements SGEventListener explicitly and forwards each callback to a public virtual method with
 * an empty body. A subclass overrides only the touch, click, scroll or drag handlers it needs; the
 * rest do nothing.
 */
using UnityEngine;


public class SGEventAdapter : SGEventListener {
	
	void SGEventListener.OnTouchDown(SGEvent inputEvent){
		OnTouchDown(inputEvent);
	}
	
	void SGEventListener.OnTouchUp(SGEvent inputEvent){
		OnTouchUp(inputEvent);
	}
	
	void SGEventListener.OnClick(SGEvent downEvent, SGEvent upEvent){
		OnClick(downEvent, upEvent);
	}
	
	/// <summary>
	/// Scroll and drag receive both the starting event and the current one.
	/// </summary>
	void SGEventListener.OnScroll(SGEvent origEvent, SGEvent actualEvent){
		OnScroll(origEvent, actualEvent);
	}
	
	void SGEventListener.OnDrag(SGEvent origEvent, SGEvent actualEvent){
		OnDrag(origEvent, actualEvent);
	}

	
//-------------------------------------
	
	public virtual void OnTouchDown(SGEvent inputEvent) {
		
	}
	
	public virtual void OnTouchUp(SGEvent inputEvent) {
		
	}
	
	public virtual void OnClick(SGEvent downEvent, SGEvent upEvent) {
		
	}
	
	public virtual void OnScroll(SGEvent origEvent, SGEvent actualEvent) {
		
	}
	
	public virtual void OnDrag(SGEvent origEvent, SGEvent actualEvent) {
		
	}
}
