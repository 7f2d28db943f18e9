/*
 * Runs the four-message second part of the level 1 tutorial as a chain. OnCreate builds four
 * MessageTutorialStep objects into a fixed array and adds them in index order. OnActivate enters
 * subStep1, and each step's end-hide action calls Set with the next step's id; the last action
 * calls Persist on the controller instead. The message and narrator data are fields filled by hand
 * in SetupGenericElements and then shared, with each builder changing only textKey before it
 * constructs its step. The strings passed to Set must match the ids given to the step
 * constructors.
 */
using UnityEngine;

public class Level01Step02Tutorial : TutorialCompositeState
{
	/// <summary>
	/// Holds exactly four steps. Slot 0 is filled by CreateTutorialStep01 through slot 3 by
	/// CreateTutorialStep04, and OnDestroy indexes 0 to 3 directly.
	/// </summary>
	MessageTutorialStep[] tutorialStepArray;
	GUIMessageData sandwichData;
	GUINarratorData narratorData;
	
	public Level01Step02Tutorial (string id, TutorialController tutorialController) : base (id, tutorialController)
	{
	}
	
	public override void OnCreate()
	{
		base.OnCreate();
		// Allocated before the builders run, because each builder writes its own slot.
		tutorialStepArray = new MessageTutorialStep[4];
		SetupGenericElements();

		CreateTutorialStep01();
		CreateTutorialStep02();
		CreateTutorialStep03();
		CreateTutorialStep04();

		// Runs after all four builders, so every slot is filled when it is passed to Add; index
		// order matches the subStep1 to subStep4 chain.
		foreach (MessageTutorialStep tutorialStep in tutorialStepArray)
		{
			Add(tutorialStep);
		}
	}

	public override void OnDestroy()
	{
		// Each substep's End handler is removed from MessageOnInitHideEvent while the array is
		// still populated, before it is cleared below.
		tutorialStepArray[0].MessageOnInitHideEvent -= EndTutorialSubstep1;
		tutorialStepArray[1].MessageOnInitHideEvent -= EndTutorialSubstep2;
		tutorialStepArray[2].MessageOnInitHideEvent -= EndTutorialSubstep3;
		tutorialStepArray[3].MessageOnInitHideEvent -= EndTutorialSubstep4;
		
		System.Array.Clear(tutorialStepArray, 0, tutorialStepArray.Length);
		tutorialStepArray = null;
		
		// Base teardown runs last here, after this class has released its array.
		base.OnDestroy();
	}

	public override void OnActivate()
	{
		base.OnActivate();
		TutorialGUIFactory.Init();
		// Enters the first substep; the later ones are reached only through the End handlers.
		Set ("subStep1");
	}

	void SetupGenericElements()
	{
		sandwichData.moveInTime = 0.8f;
		sandwichData.moveOutTime = 1f;
		sandwichData.sandwich = true;
		// A new GuiPositions is assigned before its per-device fields are written. The panel goes
		// from y 1536 to 1100 on iPad and from 640 to 455 on the phones.
		sandwichData.initPos = new SGObject.GuiPositions();
		sandwichData.initPos.guiPosition_IPadFull = new Vector2(740, 1536);
		sandwichData.initPos.guiPosition_IPhone4s = new Vector2(370, 640);
		sandwichData.initPos.guiPosition_IPhone5 = new Vector2(470, 640);
		sandwichData.endPos = new SGObject.GuiPositions();
		sandwichData.endPos.guiPosition_IPadFull = new Vector2(740, 1100);
		sandwichData.endPos.guiPosition_IPhone4s = new Vector2(370, 455);
		sandwichData.endPos.guiPosition_IPhone5 = new Vector2(470, 455);

		narratorData.moveInTime = 1f;
		narratorData.moveOutTime = 0.8f;
		// Fresh Gui3DPosition objects; the narrator goes from y -3.6 to -2.06 on every device.
		narratorData.initPos = new Gui3DPosition();
		narratorData.initPos.guiPosition_IPadFull = new Vector3(0.8f, -3.6f, -2f);
		narratorData.initPos.guiPosition_IPhone4s = new Vector3(0.8f, -3.6f, -2f);
		narratorData.initPos.guiPosition_IPhone5 = new Vector3(0.8f, -3.6f, -2f);
		narratorData.endPos = new Gui3DPosition();
		narratorData.endPos.guiPosition_IPadFull = new Vector3(0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone4s = new Vector3(0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone5 = new Vector3(0.8f, -2.06f, -2f);
	}

	void CreateTutorialStep01 ()
	{
		// Only textKey and the arrow differ between the four builders; the other sandwich settings
		// carry over from SetupGenericElements.
		sandwichData.textKey = "TUTORIAL_LEVEL01_STEP02_MESSAGE01";
		narratorData.moveInTime = 1f;
		narratorData.moveOutTime = 0.8f;
		// Every substep uses a single arrow with id 0, no delay, and 0.5 for both fade and loop
		// time.
		GUIArrowData arrow = new GUIArrowData();
		arrow.id = 0;
		arrow.direction = TutorialArrow.DIRECTION.LEFT;
		arrow.delayTime = 0f;
		arrow.fadeTime = 0.5f;
		arrow.loopTime = 0.5f;

		arrow.initPos = new SGObject.GuiPositions();
		// LEFT arrow: x goes from 300 to 260 on iPad and from 120 to 100 on both phones, with y
		// unchanged.
		arrow.initPos.guiPosition_IPadFull = new Vector2(300f, 740f);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(120f, 315f);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(120f, 315f);
		arrow.endPos = new SGObject.GuiPositions();
		arrow.endPos.guiPosition_IPadFull = new Vector2(260f, 740f);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(100f, 315f);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(100f, 315f);
		
		tutorialStepArray[0] = new MessageTutorialStep("subStep1", m_TutorialController, sandwichData);
		// Only this first substep adds the narrator; subStep4 is the one that hides it.
		tutorialStepArray[0].AddNarrator(narratorData);
		tutorialStepArray[0].AddArrow(arrow);
		
		// Registers EndTutorialSubstep1 as this step's end-hide action, and that method enters
		// subStep2.
		tutorialStepArray[0].AddOnEndHideAction(EndTutorialSubstep1);
	}
	
	void EndTutorialSubstep1()
	{
		Set("subStep2");
	}
	
	void CreateTutorialStep02 ()
	{
		sandwichData.textKey = "TUTORIAL_LEVEL01_STEP02_MESSAGE02";
		narratorData.moveInTime = 1f;
		narratorData.moveOutTime = 0.8f;
		GUIArrowData arrow = new GUIArrowData();
		arrow.id = 0;
		arrow.direction = TutorialArrow.DIRECTION.UP;
		arrow.delayTime = 0f;
		arrow.fadeTime = 0.5f;
		arrow.loopTime = 0.5f;

		arrow.initPos = new SGObject.GuiPositions();
		arrow.initPos.guiPosition_IPadFull = new Vector2(1580, 200);
		// The iPhone4s x is written as 720 + 20 = 740 at the start and 740 + 20 = 760 at the end.
		// That arrow therefore moves 20 in x and 20 in y (90 to 110), while the iPad and iPhone5
		// arrows move only in y.
		arrow.initPos.guiPosition_IPhone4s = new Vector2(720 + 20, 90);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(925, 90);
		arrow.endPos = new SGObject.GuiPositions();
		arrow.endPos.guiPosition_IPadFull = new Vector2(1580, 240);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(740 + 20, 110);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(925, 110);
		tutorialStepArray[1] = new MessageTutorialStep("subStep2", m_TutorialController, sandwichData);
		// No AddNarrator or AddHideNarrator call here or in subStep3.
		tutorialStepArray[1].AddArrow(arrow);
		
		
		tutorialStepArray[1].AddOnEndHideAction(EndTutorialSubstep2);
	}
	
	void EndTutorialSubstep2()
	{
		Set("subStep3");
	}
	
	void CreateTutorialStep03 ()
	{
		sandwichData.textKey = "TUTORIAL_LEVEL01_STEP02_MESSAGE03";
		narratorData.moveInTime = 1f;
		narratorData.moveOutTime = 0.8f;
		GUIArrowData arrow = new GUIArrowData();
		arrow.id = 0;
		arrow.direction = TutorialArrow.DIRECTION.UP;
		arrow.delayTime = 0f;
		arrow.fadeTime = 0.5f;
		arrow.loopTime = 0.5f;
		arrow.initPos = new SGObject.GuiPositions();
		// UP arrow moving in y only: 180 to 120 on iPad and 90 to 60 on both phones.
		arrow.initPos.guiPosition_IPadFull = new Vector2(720, 180);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(345, 90);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(430, 90);
		arrow.endPos = new SGObject.GuiPositions();
		arrow.endPos.guiPosition_IPadFull = new Vector2(720, 120);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(345, 60);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(430, 60);
		tutorialStepArray[2] = new MessageTutorialStep("subStep3", m_TutorialController, sandwichData);
		tutorialStepArray[2].AddArrow(arrow);
		
		tutorialStepArray[2].AddOnEndHideAction(EndTutorialSubstep3);
	}
	
	void EndTutorialSubstep3()
	{
		Set("subStep4");
	}
	

	void CreateTutorialStep04 ()
	{
		sandwichData.textKey = "TUTORIAL_LEVEL01_STEP02_MESSAGE04";
		narratorData.moveInTime = 1f;
		narratorData.moveOutTime = 0.8f;
		GUIArrowData arrow = new GUIArrowData();
		arrow.id = 0;
		arrow.direction = TutorialArrow.DIRECTION.UP;
		arrow.delayTime = 0f;
		arrow.fadeTime = 0.5f;
		arrow.loopTime = 0.5f;
		arrow.initPos = new SGObject.GuiPositions();
		arrow.initPos.guiPosition_IPadFull = new Vector2(430, 180);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(215, 90);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(252, 90);
		arrow.endPos = new SGObject.GuiPositions();
		arrow.endPos.guiPosition_IPadFull = new Vector2(430, 120);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(215, 60);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(252, 60);
		tutorialStepArray[3] = new MessageTutorialStep("subStep4", m_TutorialController, sandwichData);
		// Only the last substep hides the narrator that subStep1 added.
		tutorialStepArray[3].AddHideNarrator();
		tutorialStepArray[3].AddArrow(arrow);
		
		tutorialStepArray[3].AddOnEndHideAction(EndTutorialSubstep4);
	}
	
	void EndTutorialSubstep4()
	{
		// Ends the chain: rather than entering another substep, it asks the controller to persist.
		m_TutorialController.Persist();
	}
	
}
