/*
 * A generic form of the state contract, keyed by a type parameter instead of strings, exposing
 * CurrentStateRunning in place of CurrentState.
 */
namespace hfsm {
	public interface IGenericState<Key> {
		bool Active { get; }
		Key Id { get; set; }
		State ParentState { get; set; }
		State CurrentStateRunning { get; }

		State Find (Key id);
		State Get (Key id);
		bool Set (Key id);
		bool SetWithSearch (Key id);

		void OnCreate ();
		void OnDestroy ();
		void OnActivate ();
		void OnDeactivate ();
	}
}
