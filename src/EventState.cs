/*
 * A state whose lifecycle hooks and per-frame tick each run the callbacks registered through its
 * Add methods. Multicast delegates run them in registration order the next time that hook fires.
 */
using UnityEngine;

public class EventState : hfsm.State {
	
	public EventState( string id ) : base( id ){ }
	
	// Event Callbacks --------
	private event System.Action OnCreateActions = delegate { };
	public override void OnCreate() {
		OnCreateActions();
	}

	private event System.Action OnDestroyActions = delegate { };
	public override void OnDestroy() {
		OnDestroyActions();
	}

	private event System.Action OnActivateActions = delegate { };
	public override void OnActivate() {
		OnActivateActions();
	}

	private event System.Action OnDeactivateActions = delegate { };
	public override void OnDeactivate() {
		OnDeactivateActions();
	}

	/// <summary>
	/// Like the other events, this starts as an empty delegate, so firing it with nothing
	/// registered does nothing instead of throwing.
	/// </summary>
	private event System.Action<float> OnTickActions = delegate {  };
	/// <summary>
	/// Passes the frame's delta time unchanged to every registered tick action.
	/// </summary>
	public override void Tick( float dt ) {
		OnTickActions( dt );
	}
		

	public void AddOnCreateAction( System.Action OnCreateAction ){
		this.OnCreateActions += OnCreateAction;
	}

	public void AddOnDestroyAction( System.Action OnDestroyAction ){
		this.OnDestroyActions += OnDestroyAction;
	}

	public void AddOnActivateAction( System.Action OnActivateAction ){
		this.OnActivateActions += OnActivateAction;
	}

	public void AddOnDeactivateAction( System.Action OnDeactivateAction ){
		this.OnDeactivateActions += OnDeactivateAction;
	}

	public void AddOnTickAction( System.Action<float> OnTickAction ){
		this.OnTickActions += OnTickAction;
	}
}
