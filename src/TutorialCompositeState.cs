/*
 * Tracks tutorial progress over a tree of substates. A composite counts as completed only when its
 * substates do, and setting or resetting it pushes the change down to them. GetCompletionStatus
 * builds a nested table of flags keyed by id. Each operation passes ApplyActionToSubStates a
 * lambda that casts substates to ITutorialState, which throws InvalidCastException for any other
 * type.
 */
using System.Collections;

public class TutorialCompositeState : hfsm.CompositeState, ITutorialState
{
    protected TutorialController m_TutorialController;
    
    public TutorialCompositeState(string id, TutorialController tutorialController) : base(id)
    {
        m_TutorialController = tutorialController;
    }
    
    /// <summary>
    /// The getter uses this as its running result, so each read overwrites it.
    /// </summary>
    private bool mb_Completed;
    
    public bool Completed
    {
        get
        {
            // Starts true and is ANDed with each substate: with no substates the result is true,
            // and substates true and false give false.
            mb_Completed = true;

            ApplyActionToSubStates((state) => {
                ITutorialState tutorialState = (ITutorialState)state;

                mb_Completed &= tutorialState.Completed;
            });

            return mb_Completed;
        }
        set
        {
            mb_Completed = value;

            ApplyActionToSubStates(state =>
            {
                ITutorialState tutorialState = (ITutorialState)state;

                tutorialState.Completed = value;
            });
        }
    }

    public bool IsCompleted(string id)
    {
        ITutorialState state = (ITutorialState)Get(id);
        return state.Completed;
    }
    
    public void Reset()
    {
        ApplyActionToSubStates(state =>
        {
            ITutorialState tutorialState = (ITutorialState)state;

            tutorialState.Reset();
        });
    }

    public System.Collections.Hashtable GetCompletionStatus()
    {
        Hashtable completionStatusTable = new Hashtable();

        ApplyActionToSubStates( state =>
        {
            // Substates of other types are skipped; Hashtable.Add throws ArgumentException if two
            // substates share an id.
            if (state is TutorialState)
            {
                TutorialState tutorialState = (TutorialState)state;

                completionStatusTable.Add(tutorialState.Id, tutorialState.Completed);
            }
            else if (state is TutorialCompositeState)
            {
                TutorialCompositeState tutorialCompositeState = (TutorialCompositeState)state;

                completionStatusTable.Add(tutorialCompositeState.Id, tutorialCompositeState.GetCompletionStatus());
            }
        });
        
        return completionStatusTable;
    }
}
