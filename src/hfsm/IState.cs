/*
 * The contract State implements: string-keyed lookup and switching of states, a parent link, a
 * read-only active flag, and lifecycle callbacks.
 */
namespace hfsm {
	public interface IState {
		bool Active { get; }
		string Id { get; set; }
		State ParentState { get; set; }
		State CurrentState { get; }

		State Find (string id);
		State Get (string id);
		bool Set (string id);
		bool SetWithSearch (string id);

		void OnCreate ();
		void OnDestroy ();
		void OnActivate ();
		void OnDeactivate ();
	}
}
