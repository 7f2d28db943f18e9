/*
 * A leaf tutorial step: once completed, it skips activation and TutorialStepEvent. Deactivation
 * raises TutorialStepQuitEvent before base deactivation.
 */
using System;

public class TutorialStep : TutorialState
{
    /// <summary>
    /// The empty default handlers allow raising these events with no subscribers.
    /// </summary>
    public event Action TutorialStepEvent = delegate {};
    public event Action TutorialStepQuitEvent = delegate {};

    public TutorialStep(string id, TutorialController tutorialController) : base(id, tutorialController)
    {

    }

    public override void OnActivate()
    {
        if (Completed) { return; }

        base.OnActivate();

        TutorialStepEvent();
    }

    public override void OnDeactivate()
    {      
        TutorialStepQuitEvent();

        base.OnDeactivate();
    }
}
