/*
 * Base node of a hierarchical state machine, holding an id, an active flag and an optional parent
 * link. The lookup, set and add operations return null or false here, and subclasses can override
 * them. Activating a state first activates an inactive parent, so a whole chain comes on from a
 * leaf. Deactivating clears only this state's flag.
 */
namespace hfsm {
	public class State : IState {
		// ----------------------------------------------
		// INTERFACE - IState
		// ----------------------------------------------
		public bool Active { get; set; }

		public string Id { get; set; }

		public bool HasParentState {
			get { return this.ParentState != null; }
		}

		public State ParentState { get; set; }

		/// <summary>
		/// A plain state reports itself as current; an override may return a nested state instead.
		/// </summary>
		public virtual State CurrentState {
			get { return this; }
		}
		public virtual State Find (string id) {
			return null;
		}
		public virtual State GetConcatenated (string concatenatedStates) {
			return null;
		}
		public virtual State Get (string id) {
			return null;
		}
		public virtual bool Set (string id) {
			return false;
		}
		public virtual State SetStates (string concatenatedStates) {
			return null;
		}
		public virtual bool Add (State state) {
			return false;
		}
		public virtual bool SetWithSearch (string id) {
			return false;
		}



		// ----------------------------------------------
		// COSNTRUCTOR
		// ----------------------------------------------
		public State (string id) {
			Id = id;
			ParentState = null;
		}



		// ----------------------------------------------
		// EVENTS
		// ----------------------------------------------
		public virtual void OnCreate () {}
		public virtual void OnDestroy () {}
		
		/// <summary>
		/// The parent's OnActivate repeats this check, so activation climbs to the first
		/// already-active ancestor or to the root. Each parent becomes active before its child.
		/// </summary>
		public virtual void OnActivate () {
			if (this.HasParentState && !this.ParentState.Active) {
				this.ParentState.OnActivate ();
			}
			Active = true;
		}
		/// <summary>
		/// This does not touch the parent or any children, so ancestors stay active.
		/// </summary>
		public virtual void OnDeactivate () {
			Active = false;
		}
		
		public virtual void Tick (float dt) {}


		// ----------------------------------------------
		// METHODS
		// ----------------------------------------------
		protected bool SetParentState (string id) {
			if (ParentState != null) {
				return this.ParentState.Set (id);
			}
			
			return false;
		}
	}
}
