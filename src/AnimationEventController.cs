using System;
using UnityEngine;

/// <summary>
/// Sits on a "Model" child next to its Animation. The clips' AnimationEvents call executeAction by
/// name, and it runs the action that setAction installed last.
/// </summary>
public class AnimationEventController : MonoBehaviour
{
	private Action action;

	void Awake()
	{
		useGUILayout = false;
	}

	/// <summary>
	/// Replaces the action; null leaves the events with nothing to do.
	/// </summary>
	public void setAction(Action a)
	{
		action = a;
	}

	/// <summary>
	/// Target of the animation events. The action is kept after it runs, so a clip with several
	/// events (or a looping clip) runs it each time; while running it may install the next one.
	/// </summary>
	public void executeAction()
	{
		Action current = action;
		if (current != null) {
			current();
		}
	}
}
