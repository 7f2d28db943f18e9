/*
 * Builds the level 1 tutorial as four ordered children: a narrated intro message, the chained
 * Level01Step02Tutorial, an ectoplasm message with two arrows, and an end-of-level message.
 * SetupGenericElements must run first, because steps 1 and 3 are both built from the shared
 * sandwichData and narratorData. Step 3 changes only textKey on that data. Step 4 uses its own
 * message data, so its placement does not depend on the shared panel.
 */
using UnityEngine;

public class Level01Tutorial : TutorialCompositeState
{
	MessageTutorialStep step01;
	/// <summary>
	/// A composite rather than a single message; it runs its own four substeps.
	/// </summary>
	Level01Step02Tutorial step02;
	MessageTutorialStep step03;
	MessageTutorialStep step04;
	GUIMessageData sandwichData;
	GUINarratorData narratorData;
	
	public Level01Tutorial (string id, TutorialController tutorialController) : base (id, tutorialController)
	{
	}
	
	public override void OnCreate()
	{
		base.OnCreate();
		// Also sets the first text key that step01 uses, so it must come before
		// CreateTutorialStep01.
		SetupGenericElements();
		
		CreateTutorialStep01();
		CreateTutorialStep02();
		CreateTutorialStep03();
		CreateTutorialStep04();
	}

	public override void OnDestroy()
	{
		// Drops this class's references before the base teardown runs.
		step01 = null;
		step02 = null;
		step03 = null;
		step04 = null;
		
		base.OnDestroy();
	}

	public override void OnActivate()
	{
		base.OnActivate();
		TutorialGUIFactory.Init();
	}

	void SetupGenericElements()
	{
		sandwichData = GUIMessageData.Create (1f, 0.8f, true);
		// Step01 is built with this key unchanged; CreateTutorialStep03 overwrites it afterwards.
		sandwichData.textKey = "TUTORIAL_LEVEL01_MESSAGE01";
		sandwichData.initPos.guiPosition_IPadFull = new Vector2(740, 1536);
		sandwichData.initPos.guiPosition_IPhone4s = new Vector2(370, 640);
		sandwichData.initPos.guiPosition_IPhone5 = new Vector2(470, 640);
		sandwichData.endPos.guiPosition_IPadFull = new Vector2(740, 1100);
		sandwichData.endPos.guiPosition_IPhone4s = new Vector2(370, 455);
		sandwichData.endPos.guiPosition_IPhone5 = new Vector2(470, 455);

		narratorData = GUINarratorData.Create (1f, 0.6f);
		narratorData.initPos.guiPosition_IPadFull = new Vector3 (0.8f, -3.6f, -2f);
		narratorData.initPos.guiPosition_IPhone4s = new Vector3 (0.8f, -3.6f, -2f);
		narratorData.initPos.guiPosition_IPhone5 = new Vector3 (0.8f, -3.6f, -2f);
		narratorData.endPos.guiPosition_IPadFull = new Vector3 (0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone4s = new Vector3 (0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone5 = new Vector3 (0.8f, -2.06f, -2f);
	}

	void CreateTutorialStep01 ()
	{
		step01 = new MessageTutorialStep("tutorialStep1", m_TutorialController, sandwichData);
		step01.AddNarrator(narratorData);
		
		step01.AddHideNarrator();
		step01.AddSaveState();
		// The intro step saves state, hides the narrator and starts enemy waves on finish, and
		// shows no arrow.
		step01.AddStartWaveGenerationOnFinish();

		Add(step01);
	}
	
	void CreateTutorialStep02 ()
	{
		// Level01Step02Tutorial builds its substeps in its own OnCreate and enters subStep1 in its
		// own OnActivate.
		step02 = new Level01Step02Tutorial("tutorialStep2", m_TutorialController);
		
		Add(step02);
	}
	
	void CreateTutorialStep03 ()
	{
		// Overwrites the shared key set in SetupGenericElements, after step01 has already been
		// constructed.
		sandwichData.textKey = "TUTORIAL_LEVEL01_MESSAGE_05_ECTOPLASM";
		
		// Two arrows with ids 0 and 1 and identical timing. Arrow 0 points up and moves from y 180
		// to 120 on iPad; arrow 1 points down and moves from y 600 to 540.
		GUIArrowData arrowIndicator00 = GUIArrowData.Create(0, 0f, 0.6f, 0.8f);
		arrowIndicator00.direction = TutorialArrow.DIRECTION.UP;
		
		arrowIndicator00.initPos.guiPosition_IPadFull = new Vector2(156, 180);
		arrowIndicator00.initPos.guiPosition_IPhone4s = new Vector2(85, 90);
		arrowIndicator00.initPos.guiPosition_IPhone5 = new Vector2(85, 90);
		
		arrowIndicator00.endPos.guiPosition_IPadFull = new Vector2(156, 120);
		arrowIndicator00.endPos.guiPosition_IPhone4s = new Vector2(85, 60);
		arrowIndicator00.endPos.guiPosition_IPhone5 = new Vector2(85, 60);
		
		GUIArrowData arrowIndicator01 = GUIArrowData.Create(1, 0f, 0.6f, 0.8f);
		arrowIndicator01.direction = TutorialArrow.DIRECTION.DOWN;
		
		arrowIndicator01.initPos.guiPosition_IPadFull = new Vector2(1290f, 600f);
		arrowIndicator01.initPos.guiPosition_IPhone4s = new Vector2(615f, 221f);
		arrowIndicator01.initPos.guiPosition_IPhone5 = new Vector2(704f, 221f);		
		
		arrowIndicator01.endPos.guiPosition_IPadFull = new Vector2(1290f, 540f);
		arrowIndicator01.endPos.guiPosition_IPhone4s = new Vector2(615f, 201f);
		arrowIndicator01.endPos.guiPosition_IPhone5 = new Vector2(704f, 201f);
		
		step03 = new MessageTutorialStep("tutorialStep3", m_TutorialController, sandwichData);
		step03.AddSaveState();
		step03.AddNarrator(narratorData);
		step03.AddHideNarrator();
		step03.AddArrow(arrowIndicator00);
		step03.AddArrow(arrowIndicator01);
		Add(step03);
	}
	
	void CreateTutorialStep04 ()
	{
		// Separate data: the panel moves from y 1536 to 890 on iPad and from 640 to 345 on the
		// phones, at x 310, 155 and 245.
		GUIMessageData messageData = GUIMessageData.Create (1f, 0.8f, false);
		messageData.textKey = "TUTORIAL_END_LEVEL01_WIN_MESSAGE";
		
		messageData.initPos.guiPosition_IPadFull = new Vector2 (310, 1536);
		messageData.initPos.guiPosition_IPhone4s = new Vector2 (155, 640);
		messageData.initPos.guiPosition_IPhone5 = new Vector2 (245, 640);
		
		messageData.endPos.guiPosition_IPadFull = new Vector2 (310, 890);
		messageData.endPos.guiPosition_IPhone4s = new Vector2 (155, 345);
		messageData.endPos.guiPosition_IPhone5 = new Vector2 (245, 345);

		step04 = new MessageTutorialStep("tutorialStep4", m_TutorialController, messageData);
		// Saves state only, with no narrator or arrows.
		step04.AddSaveState();

		Add(step04);
	}
	
}
