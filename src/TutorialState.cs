/*
 * A leaf tutorial state with a plain completed flag that starts false and is cleared by Reset.
 */
using hfsm;

public class TutorialState : State, ITutorialState
{
    protected TutorialController m_TutorialController;
    
    public TutorialState(string id, TutorialController tutorialController) : base(id)
    {
        m_TutorialController = tutorialController;

        Completed = false;
    }

    private bool mb_Completed;

    public bool Completed {
        get {
            return mb_Completed;
        }
        set {
            mb_Completed = value;
        }
    }

    public System.Collections.Hashtable GetCompletionStatus()
    { 
        // A leaf has no substates, so this returns null; the composite's table stores a leaf's
        // Completed flag instead.
        return null;
    }

    public void Reset()
    {
        Completed = false;
    }
}
