/*
 * Callbacks for when a path starts and when its left or right end is reached.
 */
using UnityEngine;

public interface IPathListener {

	void InitPath();
	void EndLeftPathReached();
	void EndRightPathReached();
	
}
