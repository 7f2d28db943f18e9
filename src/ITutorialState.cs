/*
 * A tutorial step with a completed flag, a hashtable of completion status, and a reset.
 */
using System.Collections;

public interface ITutorialState {
	bool Completed { get; set; }
	Hashtable GetCompletionStatus();
	void Reset();
}
