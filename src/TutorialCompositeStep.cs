/*
 * A composite tutorial step that skips activation and TutorialStepEvent once its substates are all
 * completed. Deactivation raises TutorialStepQuitEvent before base deactivation.
 */
using System;

public class TutorialCompositeStep : TutorialCompositeState
{
    public event Action TutorialStepEvent = delegate {};
    public event Action TutorialStepQuitEvent = delegate {};

    public TutorialCompositeStep (string id, TutorialController tutorialController) : base(id, tutorialController)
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
