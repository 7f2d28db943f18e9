/*
 * Builds the level 2 tutorial from three message steps: the electric arrow, the fire tower and
 * life. All three use one sandwichData and one narratorData, both filled in SetupGenericElements.
 * Each builder rewrites sandwichData.textKey right before it constructs its step, so each key
 * assignment must stay paired with its builder. Every step adds the narrator, hides it and saves
 * state; only the fire tower step also starts enemy waves when it finishes.
 */
using UnityEngine;

public class Level02Tutorial : TutorialCompositeState
{
	MessageTutorialStep stepElectricArrow;
	MessageTutorialStep stepFireTower;
	MessageTutorialStep stepLife;

	
	/// <summary>
	/// Shared by all three steps; only textKey changes between them.
	/// </summary>
	GUIMessageData sandwichData;
	GUINarratorData narratorData;
	
	public Level02Tutorial (string id, TutorialController tutorialController) : base (id, tutorialController)
	{
	}
	
	public override void OnCreate()
	{
		base.OnCreate();

		// Must come before the builders, which read both shared fields.
		SetupGenericElements();

		CreateElectricArrowTutorialStep();
		CreateFireTowerTutorialStep();
		CreateLifeTutorialStep();
	}
	public override void OnDestroy()
	{
		// Releases this class's references, then runs the base teardown.
		stepElectricArrow = null;
		stepFireTower = null;
		stepLife = null;
		
		base.OnDestroy();
	}
	
	void SetupGenericElements()
	{
		sandwichData = GUIMessageData.Create (1f, 0.8f, true);
		// Starts at y 1800 on iPad and 900 on the phones, larger than the 1536 and 640 used by the
		// other tutorials, and ends at the same 1100 and 455.
		sandwichData.initPos.guiPosition_IPadFull = new Vector2(740, 1800);
		sandwichData.initPos.guiPosition_IPhone4s = new Vector2(370, 900);
		sandwichData.initPos.guiPosition_IPhone5 = new Vector2(470, 900);
		sandwichData.endPos.guiPosition_IPadFull = new Vector2(740, 1100);
		sandwichData.endPos.guiPosition_IPhone4s = new Vector2(370, 455);
		sandwichData.endPos.guiPosition_IPhone5 = new Vector2(470, 455);
		
		narratorData = GUINarratorData.Create (1f, 0.6f);
		// The narrator starts at y -5 here instead of -3.6 and ends at the same -2.06, a travel of
		// 2.94.
		narratorData.initPos.guiPosition_IPadFull = new Vector3 (0.8f, -5f, -2f);
		narratorData.initPos.guiPosition_IPhone4s = new Vector3 (0.8f, -5f, -2f);
		narratorData.initPos.guiPosition_IPhone5 = new Vector3 (0.8f, -5f, -2f);
		narratorData.endPos.guiPosition_IPadFull = new Vector3 (0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone4s = new Vector3 (0.8f, -2.06f, -2f);
		narratorData.endPos.guiPosition_IPhone5 = new Vector3 (0.8f, -2.06f, -2f);
	}
	
	void CreateElectricArrowTutorialStep ()
	{
		sandwichData.textKey = "TUTORIAL_LEVEL02_MESSAGE_ELECTRICARROW";
		
		GUIArrowData arrow = GUIArrowData.Create(0, 0f, 0.5f, 0.5f);
		arrow.direction = TutorialArrow.DIRECTION.LEFT;
		
		// LEFT arrow moving in x only: 211 to 171 on iPad (40 units) and 20 units on each phone,
		// with y fixed.
		arrow.initPos.guiPosition_IPadFull = new Vector2(211, 410);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(85, 165);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(95, 165);
		arrow.endPos.guiPosition_IPadFull = new Vector2(171, 410);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(65, 165);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(75, 165);
		
		stepElectricArrow = new MessageTutorialStep("electricArrowTutorial", m_TutorialController, sandwichData);
		stepElectricArrow.AddArrow(arrow);
		stepElectricArrow.AddNarrator(narratorData);
		stepElectricArrow.AddHideNarrator();
		stepElectricArrow.AddSaveState();
		
		Add(stepElectricArrow);
	}

	void CreateFireTowerTutorialStep ()
	{		
		sandwichData.textKey = "TUTORIAL_LEVEL02_MESSAGE_FIRETOWER";
		
		// Two DOWN arrows with ids 0 and 1. They share the iPad y values (170 to 130) and differ
		// in x; on the phones arrow 0 moves from 65 to 45 and arrow 1 from 63 to 43.
		GUIArrowData arrow0 = GUIArrowData.Create(0, 0f, 0.5f, 0.5f);
		arrow0.direction = TutorialArrow.DIRECTION.DOWN;
		
		arrow0.initPos.guiPosition_IPadFull = new Vector2(510, 170);
		arrow0.initPos.guiPosition_IPhone4s = new Vector2(235, 65);
		arrow0.initPos.guiPosition_IPhone5 = new Vector2(320, 65);
		arrow0.endPos.guiPosition_IPadFull = new Vector2(510, 130);
		arrow0.endPos.guiPosition_IPhone4s = new Vector2(235, 45);
		arrow0.endPos.guiPosition_IPhone5 = new Vector2(320, 45);
		
		
		GUIArrowData arrow1 = GUIArrowData.Create(1, 0f, 0.5f, 0.5f);
		arrow1.direction = TutorialArrow.DIRECTION.DOWN;
		
		arrow1.initPos.guiPosition_IPadFull = new Vector2(1477.5f, 170);
		arrow1.initPos.guiPosition_IPhone4s = new Vector2(675, 63);
		arrow1.initPos.guiPosition_IPhone5 = new Vector2(765, 63);		
		arrow1.endPos.guiPosition_IPadFull = new Vector2(1477.5f, 130);
		arrow1.endPos.guiPosition_IPhone4s = new Vector2(675, 43);
		arrow1.endPos.guiPosition_IPhone5 = new Vector2(765, 43);
		
		
		
		stepFireTower = new MessageTutorialStep("fireTowerTutorial", m_TutorialController, sandwichData);
		stepFireTower.AddSaveState();
		stepFireTower.AddNarrator(narratorData);
		stepFireTower.AddHideNarrator();
		// The only step in this class that starts wave generation when it finishes.
		stepFireTower.AddStartWaveGenerationOnFinish();
		stepFireTower.AddArrow(arrow0);
		stepFireTower.AddArrow(arrow1);
		
		Add(stepFireTower);
	}
	
	void CreateLifeTutorialStep ()
	{
		sandwichData.textKey = "TUTORIAL_LEVEL02_MESSAGE_LIFE";
		
		GUIArrowData arrow = GUIArrowData.Create(0, 0f, 0.5f, 0.5f);
		arrow.direction = TutorialArrow.DIRECTION.UP;
		
		// UP arrow moving in y only: 180 to 120 on iPad and 90 to 60 on both phones.
		arrow.initPos.guiPosition_IPadFull = new Vector2(1000, 180);
		arrow.initPos.guiPosition_IPhone4s = new Vector2(481, 90);
		arrow.initPos.guiPosition_IPhone5 = new Vector2(560, 90);
		arrow.endPos.guiPosition_IPadFull = new Vector2(1000, 120);
		arrow.endPos.guiPosition_IPhone4s = new Vector2(481, 60);
		arrow.endPos.guiPosition_IPhone5 = new Vector2(560, 60);
		
		stepLife = new MessageTutorialStep("lifeTutorialStep", m_TutorialController, sandwichData);
		stepLife.AddSaveState();
		stepLife.AddNarrator(narratorData);
		stepLife.AddHideNarrator();
		stepLife.AddArrow(arrow);
		
		Add(stepLife);
	}
	
}
