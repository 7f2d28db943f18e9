/*
 * A state that holds child states by id, in the order they were added, with one current child.
 * Adding a child links it to this state and calls its OnCreate. Set leaves the current child and
 * enters the new one; paths of ids joined by ':' walk down the tree one level per id.
 * Deactivating leaves the current child, destroying destroys every child, and Tick goes on to the
 * current child.
 */
using System;
using System.Collections.Generic;

namespace hfsm {
	public class CompositeState : State {
		private List<State> subStates = new List<State> ();
		private State currentSubState;

		public CompositeState (string id) : base (id) {
		}

		/// <summary>
		/// The current child's own current state, or this state when no child is current.
		/// </summary>
		public override State CurrentState {
			get { return currentSubState != null ? currentSubState.CurrentState : this; }
		}

		public override bool Add (State state) {
			if (Get (state.Id) != null) {
				return false;
			}

			subStates.Add (state);
			state.ParentState = this;
			state.OnCreate ();
			return true;
		}

		public override State Get (string id) {
			return subStates.Find (state => state.Id == id);
		}

		/// <summary>
		/// Looks through the children first, then through each child's own tree.
		/// </summary>
		public override State Find (string id) {
			State found = Get (id);
			for (int i = 0; found == null && i < subStates.Count; i++) {
				found = subStates[i].Find (id);
			}
			return found;
		}

		/// <summary>
		/// Returns false for an unknown id. A child that is already current and active is left as
		/// it is, so asking twice does not leave and re-enter it.
		/// </summary>
		public override bool Set (string id) {
			State state = Get (id);
			if (state == null) {
				return false;
			}
			if (state == currentSubState && state.Active) {
				return true;
			}

			if (currentSubState != null && currentSubState.Active) {
				currentSubState.OnDeactivate ();
			}
			currentSubState = state;
			state.OnActivate ();
			return true;
		}

		/// <summary>
		/// Sets each id of the path in turn, from this state down, and returns the last state
		/// reached, or null when an id is missing.
		/// </summary>
		public override State SetStates (string concatenatedStates) {
			State state = this;
			foreach (string id in concatenatedStates.Split (':')) {
				if (!state.Set (id)) {
					return null;
				}
				state = state.Get (id);
			}
			return state;
		}

		/// <summary>
		/// The state at the end of the path, or null when an id is missing. Nothing is set.
		/// </summary>
		public override State GetConcatenated (string concatenatedStates) {
			State state = this;
			foreach (string id in concatenatedStates.Split (':')) {
				state = state.Get (id);
				if (state == null) {
					return null;
				}
			}
			return state;
		}

		/// <summary>
		/// Finds the state anywhere below and sets every state on the way down to it.
		/// </summary>
		public override bool SetWithSearch (string id) {
			State found = Find (id);
			if (found == null) {
				return false;
			}

			List<State> path = new List<State> ();
			for (State state = found; state != this; state = state.ParentState) {
				path.Insert (0, state);
			}
			State parent = this;
			foreach (State state in path) {
				parent.Set (state.Id);
				parent = state;
			}
			return true;
		}

		public void ApplyActionToSubStates (Action<State> action) {
			foreach (State state in subStates) {
				action (state);
			}
		}

		public override void OnDeactivate () {
			if (currentSubState != null && currentSubState.Active) {
				currentSubState.OnDeactivate ();
			}
			base.OnDeactivate ();
		}

		public override void OnDestroy () {
			foreach (State state in subStates) {
				state.OnDestroy ();
			}
			subStates.Clear ();
			currentSubState = null;
			base.OnDestroy ();
		}

		public override void Tick (float dt) {
			if (currentSubState != null && currentSubState.Active) {
				currentSubState.Tick (dt);
			}
		}
	}
}
