/*
 * Assembles the game's top-level tutorial tree. OnCreate first fills the shared message and
 * narrator layouts. It then adds the level 1 and level 2 composite tutorials as children and adds
 * single-message steps for three stars, level 3, level 4 and level 7. Steps 3 and 7 reuse the
 * msgData and narratorData fields, so ConfigureInitParameters must run before their builders. Each
 * of those builders rewrites msgData.textKey just before it constructs its step. Every child is
 * registered through Add under the id string given to its constructor.
 */
using UnityEngine;

public class GameTutorialState : TutorialCompositeState
{
	/// <summary>
	/// Narrator slide used by steps 3 and 7, filled once in ConfigureInitParameters.
	/// </summary>
	private GUINarratorData narratorData;
	/// <summary>
	/// Message panel layout used by steps 3 and 7; only its textKey is changed between them.
	/// </summary>
	private GUIMessageData msgData;

	/// <summary>
	/// Kept in fields as well as passed to Add, so that OnDestroy can drop this class's references.
	/// </summary>
	private MessageTutorialStep threeStarsStep;
	private MessageTutorialStep step03;
	private MessageTutorialStep step04;
	private MessageTutorialStep step07;

	
	public GameTutorialState (string id, TutorialController tutorialController) : base (id, tutorialController)
	{
	}
	
	public override void OnCreate()
	{
		base.OnCreate();
		// Must come before the step builders below, which read msgData and narratorData.
		ConfigureInitParameters();

		// The child composites are added before the standalone steps; each child has its own
		// OnCreate that builds its steps.
		Add(new Level01Tutorial("level01Tutorial", m_TutorialController));
		Add(new Level02Tutorial("level02Tutorial", m_TutorialController));

		CreateThreeStarsTutorialStep();
		CreateTutorialStep3();
		CreateTutorialStep4();
		CreateTutorialStep7();

	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// Clears only this class's own references, after the base teardown has run.
		threeStarsStep = null;
		step03 = null;
		step04 = null;
		step07 = null;
	}

	public override void OnActivate()
	{
		base.OnActivate();
		// Called on every activation, not only at creation, and after the base activation.
		TutorialGUIFactory.Init();
	}

	void ConfigureInitParameters()
	{
		msgData = GUIMessageData.Create (0.8f, 1f, true);
		// The panel keeps the same x on each device and moves only in y: from 1536 to 1100 on iPad
		// (436 units) and from 640 to 455 on both phones (185 units).
		msgData.initPos.guiPosition_IPadFull = new Vector2(740, 1536);
		msgData.initPos.guiPosition_IPhone4s = new Vector2(370, 640);
		msgData.initPos.guiPosition_IPhone5 = new Vector2(470, 640);
		msgData.endPos.guiPosition_IPadFull = new Vector2(740, 1100);
		msgData.endPos.guiPosition_IPhone4s = new Vector2(370, 455);
		msgData.endPos.guiPosition_IPhone5 = new Vector2(470, 455);

		narratorData = GUINarratorData.Create (1f, 0.6f);
		// Narrator positions are 3D and the same on all three devices; only y changes, from -3.6
		// to -2.06, a rise of 1.54.
		narratorData.initPos.guiPosition_IPadFull = new Vector3 (0.8f, -3.6f, -2f);
		narratorData.initPos.guiPosition_IPhone4s = new Vector3 (0.8f, -3.6f, -2f);
		narratorData.initPos.guiPosition_IPhone5 = new Vector3 (0.8f, -3.6f, -2f);
		narratorData.endPos.guiPosition_IPadFull = new Vector3 (0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone4s = new Vector3 (0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone5 = new Vector3 (0.8f, -2.06f, -2f);
	}

	
	void CreateThreeStarsTutorialStep ()
	{
		// Uses its own message data rather than msgData, so its key and positions leave the layout
		// shared by steps 3 and 7 untouched.
		GUIMessageData threeStarsMsgData = GUIMessageData.Create (0.8f, 1f, false);
		threeStarsMsgData.textKey = "TUTORIAL_MESSAGE_THREE_STARS";
		// Set explicitly after Create, so the flag ends up false whatever Create's arguments set.
		threeStarsMsgData.sandwich = false;
		
		threeStarsMsgData.initPos.guiPosition_IPadFull = new Vector2 (330, 1536);
		threeStarsMsgData.initPos.guiPosition_IPhone4s = new Vector2 (150, 640);
		threeStarsMsgData.initPos.guiPosition_IPhone5 = new Vector2 (250, 640);
		
		// Ends at y 750 on iPad and 300 on the phones, where the shared panel ends at 1100 and
		// 455.
		threeStarsMsgData.endPos.guiPosition_IPadFull = new Vector2 (330, 750);
		threeStarsMsgData.endPos.guiPosition_IPhone4s = new Vector2 (150, 300);
		threeStarsMsgData.endPos.guiPosition_IPhone5 = new Vector2 (250, 300);
		
		threeStarsStep = new MessageTutorialStep("threeStarsStep", m_TutorialController, threeStarsMsgData);
		// Has no narrator or arrow; saving state is its only added behaviour.
		threeStarsStep.AddSaveState();
		
		Add(threeStarsStep);
	}

	void CreateTutorialStep3 ()
	{
		// Writes the key on the shared msgData; CreateTutorialStep7 writes it again later.
		msgData.textKey = "TUTORIAL_LEVEL03_MESSAGE_POTIONS";
		
		GUIArrowData arrow = GUIArrowData.Create(0, 0f, 0.5f, 0.5f);
		arrow.direction = TutorialArrow.DIRECTION.RIGHT;
		
		// The arrow moves only in x: 1720 to 1680 on iPad, which is 40 units, and 20 units on each
		// phone, with y fixed at 760 or 322.
		arrow.initPos.guiPosition_IPadFull = new Vector2(1720f, 760f);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(805f, 322f);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(980f, 322f);
		arrow.endPos.guiPosition_IPadFull = new Vector2(1680f, 760f);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(785f, 322f);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(960f, 322f);
		
		step03 = new MessageTutorialStep("level03Tutorial", m_TutorialController, msgData);
		// The same narratorData is passed here and in step07; both steps add the narrator and then
		// mark it to hide.
		step03.AddNarrator(narratorData);
		step03.AddHideNarrator();
		step03.AddArrow(arrow);
		// Among the standalone steps in this class, only step03 and step07 start wave generation
		// on finish.
		step03.AddStartWaveGenerationOnFinish();
		step03.AddSaveState();
		
		Add(step03);
	}
	
	void CreateTutorialStep4 ()
	{
		// Local data again, placed at x 640, 310 and 410 instead of the shared panel's 740, 370
		// and 470.
		GUIMessageData messageData = GUIMessageData.Create (0.8f, 1f, true);
		messageData.textKey = "TUTORIAL_LEVEL04_MESSAGE_BARRICADE";
		messageData.sandwich = false;
		
		messageData.initPos.guiPosition_IPadFull = new Vector2 (640, 1536);
		messageData.initPos.guiPosition_IPhone4s = new Vector2 (310, 640);
		messageData.initPos.guiPosition_IPhone5 = new Vector2 (410, 640);
		
		messageData.endPos.guiPosition_IPadFull = new Vector2 (640, 750);
		messageData.endPos.guiPosition_IPhone4s = new Vector2 (310, 300);
		messageData.endPos.guiPosition_IPhone5 = new Vector2 (410, 300);
		
		GUIArrowData arrow = GUIArrowData.Create(0, 0f, 0.5f, 0.5f);
		arrow.direction = TutorialArrow.DIRECTION.DOWN;
		
		// The DOWN arrow moves in y only: 620 to 580 on iPad and 220 to 200 on the phones.
		arrow.initPos.guiPosition_IPadFull = new Vector2(400, 620);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(182, 220);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(273, 220);
		arrow.endPos.guiPosition_IPadFull = new Vector2(400, 580);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(182, 200);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(273, 200);
		
		step04 = new MessageTutorialStep("level04Tutorial", m_TutorialController, messageData);
		step04.AddSaveState();
		step04.AddArrow(arrow);
		Add(step04);
	}
	
	void CreateTutorialStep7 ()
	{
		// Reuses msgData; step03 holds its own copy of the struct, so its potions key stays.
		msgData.textKey = "TUTORIAL_LEVEL07_MESSAGE_EXPLOSIVE_BARREL";
		
		GUIArrowData arrow = GUIArrowData.Create(0, 0f, 0.5f, 0.5f);
		arrow.direction = TutorialArrow.DIRECTION.DOWN;
		
		arrow.initPos.guiPosition_IPadFull = new Vector2(810f, 344f);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(388f, 140f);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(478f, 140f);
		arrow.endPos.guiPosition_IPadFull = new Vector2(810f, 304f);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(388f, 120f);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(478f, 120f);
		
		// Built with the msgData and narratorData already used by step03, after the key change
		// above.
		step07 = new MessageTutorialStep("level07Tutorial", m_TutorialController, msgData);
		step07.AddNarrator(narratorData);
		step07.AddHideNarrator();
		step07.AddSaveState();
		step07.AddArrow(arrow);
		step07.AddStartWaveGenerationOnFinish();
		
		Add(step07);
	}
	
}
