/*
 * Shows one tutorial arrow when the base step raises its step event, and hides it at once when the
 * quit event fires. Quitting also marks the step completed and persists it through the controller.
 * Both handlers are attached in OnCreate and detached in OnDestroy, so they only run between those
 * calls.
 */
using UnityEngine;

/// <summary>
/// Tutorial step with arrow and narrator UI.
/// </summary>
public class ArrowTutorialStep : TutorialStep
{
	private GUIArrowData arrowData;

	public ArrowTutorialStep (string id, TutorialController tutorialController, GUIArrowData arrowData) : base (id, tutorialController)
	{
		this.arrowData = arrowData;
	}

	#region implemented abstract members of TutorialStep

	public override void OnCreate()
	{
		base.OnCreate();
		
		TutorialStepEvent += ShowTutorialStep;
		TutorialStepQuitEvent += EndTutorialStep;
	}

	public override void OnDestroy()
	{
		TutorialStepEvent -= ShowTutorialStep;
		TutorialStepQuitEvent -= EndTutorialStep;

		base.OnDestroy();
	}

	#endregion


	private void ShowTutorialStep ()
	{
		if (Completed)
		{
			return;
		}

		TutorialGUIFactory.ShowTutorialArrow (arrowData);
	}

	/// <summary>
	/// The Completed check makes a second quit a no-op, so the arrow is not hidden again and
	/// progress is not persisted twice.
	/// </summary>
	private void EndTutorialStep ()
	{
		if (Completed)
		{
			return;
		}

		TutorialGUIFactory.HideInmediateTutorialArrow (arrowData);
		Completed = true;
		m_TutorialController.Persist ();
	}
}
