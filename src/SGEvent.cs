/*
 * Holds one touch sample (position, time, drag state and an optional attached object). Its dirty
 * flag is true only after the parameterless constructor, and Update clears it.
 */
using UnityEngine;

public class SGEvent {
	
	public Vector2 position;
	public float time;
	public bool dirty;
	public Object auxObject;
	
	public enum DRAG_STATE {
		NONE,
		INIT,
		MOVE,
		END
	}
	
	public DRAG_STATE dragState;
	
	public SGEvent() {
		dirty = true;
	}
	
	public SGEvent(float x, float y, float time) {
		position.x = x;
		position.y = y;
		this.time = time;
	}
	
	public void Update(float x, float y, float time) {
		position.x = x;
		position.y = y;
		this.time = time;
		dirty = false;
	}
	
	public void SetObject(Object obj) {
		auxObject = obj;
	}
	
	public Object GetObject() {
		return auxObject;
	}
}
