/*
 * A state that runs for a fixed duration and fires callbacks at a fixed rate. OnActivate resets
 * both counters and calls the init action. Tick accumulates frame time and fires the time action
 * once enough has built up. After duration is reached, every further Tick calls the end action.
 * SetActions must run before activation for the init action to fire.
 */
using System;

public class TimeState : hfsm.State {
	private float timeStep;
	private float duration;
	private float timer;
	private float elapsedTime;

	private Action<TimeState> initAction;
	private Action<TimeState> timeAction;
	private Action<TimeState> endAction;

	public TimeState(string id, float fps, float duration): base(id) {
		// Example: 30 fps gives a step of about 0.0333 seconds.
		this.timeStep = 1 / fps;
		this.duration = duration;
	}

	/// <summary>
	/// This is the time accumulated toward the next step, not the step length; inside the time
	/// action it is the full amount before the remainder is taken.
	/// </summary>
	public float StepDT {
		get { return this.timer; }
	}

	public float ElapsedTime {
		get { return this.elapsedTime; }
	}

	public override void OnActivate() {
		base.OnActivate();

		this.timer = 0;
		this.elapsedTime = 0;

		if (this.initAction != null) this.initAction(this);
	}

	public override void Tick(float dt) {
		if (this.elapsedTime < this.duration) {		
			this.timer += dt;
			// The comparison is strict, so a timer exactly equal to the step waits for the next
			// tick. Only one time action fires per tick, however many steps have built up.
			if (this.timeStep < this.timer) {
				this.elapsedTime += this.timer - this.timer % this.timeStep;	
				if (this.timeAction != null) this.timeAction(this);
				// Keeps the leftover: a 0.05 timer with a 0.0333 step leaves about 0.0167.
				this.timer %= this.timeStep;
			}
		} else if (this.endAction != null) this.endAction(this);
	}

	public void SetActions(Action<TimeState> initAction, Action<TimeState> timeAction,
							Action<TimeState> endAction) {
		this.initAction = initAction;
		this.timeAction = timeAction;
		this.endAction = endAction;
	}
}
