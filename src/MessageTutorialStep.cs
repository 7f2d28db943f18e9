/*
 * Runs a message-based tutorial step. When the base step event fires, it asks TutorialGUIFactory
 * to show the message and passes three callbacks: one for when the message shows, one for when
 * hiding starts, and one for when hiding ends. The Add methods attach extra behaviour to those
 * phases, such as the narrator, arrows, starting waves and saving. Each attached action is also
 * kept in a list, so OnDestroy can unsubscribe it before nulling the events and lists. After
 * OnDestroy the lists are null, so the Add methods only work before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial step with message UI.
/// </summary>
public class MessageTutorialStep : TutorialStep
{
	/// <summary>
	/// Starting each event with an empty delegate lets it be invoked with no subscribers. OnDestroy
	/// sets them to null, so invoking one afterwards throws.
	/// </summary>
	public event Action MessageShowEvent = delegate { };
	public event Action MessageOnInitHideEvent = delegate { };
	public event Action MessageOnEndHideEvent = delegate { };

	/// <summary>
	/// These lists mirror each event's subscribers, so OnDestroy can remove exactly the handlers
	/// that were added.
	/// </summary>
	private List<Action> onShowActionList;
	private List<Action> onInitHideActionList;
	private List<Action> onEndHideActionList;

	private GUIMessageData msgData;
	private GUINarratorData narratorData;
	private List<GUIArrowData> arrowDataList;

	public MessageTutorialStep (string id, TutorialController tutorialController, GUIMessageData msgData) : base (id, tutorialController)
	{
		this.msgData = msgData;

		onShowActionList = new List<Action> ();
		onInitHideActionList = new List<Action> ();
		onEndHideActionList = new List<Action> ();

		arrowDataList = new List<GUIArrowData> ();

	}

	#region implemented abstract members of TutorialStep

	public override void OnCreate()
	{
		base.OnCreate();
		
		TutorialStepEvent += ShowMessageTutorialStep;
	}

	public override void OnDestroy()
	{
		TutorialStepEvent -= ShowMessageTutorialStep;
		
		foreach (Action action in onShowActionList) 
		{
			MessageShowEvent -= action;
		}
		foreach (Action action in onInitHideActionList) 
		{
			MessageOnInitHideEvent -= action;
		}
		foreach (Action action in onEndHideActionList) 
		{
			MessageOnEndHideEvent -= action;
		}

		MessageShowEvent = null;
		MessageOnInitHideEvent = null;
		MessageOnEndHideEvent = null;

		onShowActionList.Clear();
		onInitHideActionList.Clear();
		onEndHideActionList.Clear();

		arrowDataList.Clear();

		onShowActionList = null;
		onInitHideActionList = null;
		onEndHideActionList = null;

		arrowDataList = null;
		
		base.OnDestroy();
	}

	#endregion
	
	public void AddOnShowAction (Action onShowAction)
	{
		onShowActionList.Add (onShowAction);
		MessageShowEvent += onShowAction;
	}

	public void AddOnInitHideAction (Action onInitHideAction)
	{
		onInitHideActionList.Add (onInitHideAction);
		MessageOnInitHideEvent += onInitHideAction;
	}

	public void AddOnEndHideAction (Action onEndHideAction)
	{
		onEndHideActionList.Add (onEndHideAction);
		MessageOnEndHideEvent += onEndHideAction;
	}

	public void AddSaveState () 
	{
		// This runs in the end-of-hide phase, in registration order. End-hide actions added before
		// this call therefore run before the step is marked completed and persisted.
		AddOnEndHideAction (CompleteAndSaveState);
	}

	public void AddEnableInteraction () 
	{
		TutorialStepEvent += EnableInteraction;
	}

	public void AddNarrator (GUINarratorData narratorData) 
	{
		this.narratorData = narratorData;

		AddOnShowAction (ShowNarrator);
	}

	public void AddHideNarrator () 
	{	
		AddOnInitHideAction (HideNarrator);
	}

	public void AddHideMessage ()
	{
		TutorialStepEvent += HideMessage;
	}

	/// <summary>
	/// Unlike AddHideMessage, this hides the message on the quit event instead of the show event.
	/// </summary>
	public void AddHideMessageOnDeactivate ()
	{
		TutorialStepQuitEvent += HideMessage;
	}

	/// <summary>
	/// Arrows are only collected here. They are shown with the message and hidden when its hide
	/// starts, so they must be added before the message is shown.
	/// </summary>
	public void AddArrow (GUIArrowData arrowData)
	{
		arrowDataList.Add (arrowData);
	}

	public void AddStartWaveGenerationOnFinish () 
	{
		AddOnInitHideAction (StartWaveGeneration);
	}

	public void DisableInteraction ()
	{
		TutorialGUIFactory.DisableInteractionInMessage ();
	}

	private void EnableInteraction ()
	{
		TutorialGUIFactory.EnableInteractionInMessage ();
	}

	private void HideMessage ()
	{
		TutorialGUIFactory.HideMessage ();
	}

	private void StartWaveGeneration ()
	{
		m_TutorialController.CurrentStageInfo.StartWaveGeneration ();
	}
	
	private void ShowMessageTutorialStep ()
	{	
		if (Completed)
		{
			return;
		}

		// The factory decides when each of the three callbacks runs. This method only starts the
		// sequence, and does nothing once the step is completed.
		TutorialGUIFactory.ShowMessage (msgData, ShowMessageInitAction, OnInitHideMessageEndAction, OnEndHideMessageEndAction);
	}

	private void ShowMessageInitAction ()
	{
		MessageShowEvent ();
		ShowArrows ();
	}

	/// <summary>
	/// The Completed check stops a finished step from hiding its arrows or running the
	/// start-of-hide actions again.
	/// </summary>
	private void OnInitHideMessageEndAction ()
	{
		if (Completed)
		{
			return;
		}

		HideArrows ();
		MessageOnInitHideEvent ();
	}

	private void OnEndHideMessageEndAction ()
	{
		if (Completed)
		{
			return;
		}

		// End-hide actions run before Completed is set, so any action that reads Completed still
		// sees false.
		MessageOnEndHideEvent ();
		Completed = true;
	}

	private void ShowNarrator ()
	{
		TutorialGUIFactory.CreateNarrator ();
		TutorialGUIFactory.ShowNarrator (narratorData);
	}

	private void HideNarrator ()
	{
		TutorialGUIFactory.HideNarrator ();
	}

	private void ShowArrows () 
	{
		foreach (GUIArrowData arrowData in arrowDataList)
		{
			TutorialGUIFactory.ShowTutorialArrow (arrowData);
		}
	}

	private void HideArrows () 
	{
		foreach (GUIArrowData arrowData in arrowDataList)
		{
			TutorialGUIFactory.HideTutorialArrow (arrowData);
		}
	}

	private void CompleteAndSaveState () 
	{
		Completed = true;
		m_TutorialController.Persist ();
	}
}
