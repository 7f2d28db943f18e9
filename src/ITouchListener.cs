/*
 * Notified when a touch goes down and when it is released.
 */
using UnityEngine;

public interface ITouchListener {
	
	void TouchDown();
	void TouchUp();

}
