/*
 * Builds the shop tutorial as two message steps in a composite state, both created in OnCreate.
 * When the first step ends its hide, its callback switches the composite to the second step by id,
 * so the introduction panel leads straight into the second message and its arrow. As with the menu
 * tutorial, every activation reinitialises the tutorial GUI factory.
 */
using UnityEngine;

public class ShopTutorialState : TutorialCompositeState
{
	MessageTutorialStep step01;
	MessageTutorialStep step02;
	
	public ShopTutorialState( string id, TutorialController tutorialController ) : base( id, tutorialController )
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();

		CreateTutorialStep1();
		CreateTutorialStep2();
	}
	
	public override void OnDestroy()
	{
		// Only this class's references are dropped here; the added steps are left to
		// base.OnDestroy.
		step01 = null;
		step02 = null;
		
		base.OnDestroy();
	}
	
	public override void OnActivate()
	{
		base.OnActivate();
		TutorialGUIFactory.Init();
	}

	void CreateTutorialStep1()
	{
		GUIMessageData messageData = GUIMessageData.Create( 0.8f, 1.0f );
		messageData.textKey = "TUTORIAL_SHOP_MESSAGE01_INTRODUCTION";
		messageData.initPos.guiPosition_IPadFull = new Vector2( 330.0f, 1536.0f );
		messageData.initPos.guiPosition_IPhone4s = new Vector2( 150.0f, 640.0f );
		messageData.initPos.guiPosition_IPhone5 = new Vector2( 250.0f, 640.0f );
		// The shop panels end at y 850 on the large layout and 345 on the smaller ones, instead of
		// the menu tutorial's 750 and 300.
		messageData.endPos.guiPosition_IPadFull = new Vector2( 330.0f, 850.0f );
		messageData.endPos.guiPosition_IPhone4s = new Vector2( 150.0f, 345.0f );
		messageData.endPos.guiPosition_IPhone5 = new Vector2( 250.0f, 345.0f );
		
		step01 = new MessageTutorialStep( "shopTutorialStep1", m_TutorialController, messageData );
		step01.AddSaveState();
		// The callback calls Set with the literal id "shopTutorialStep2", so that id must stay
		// identical to the one given to step02 below for the hand-off to reach that step.
		step01.AddOnEndHideAction( ()=>{ Set( "shopTutorialStep2" ); } );
		Add( step01 );
	}
	
	void CreateTutorialStep2()
	{
		// This panel slides faster than step 1, with a 0.6 move-in and a 0.8 move-out.
		GUIMessageData messageData = GUIMessageData.Create( 0.6f, 0.8f );
		messageData.textKey = "TUTORIAL_SHOP_MESSAGE02_BANK";
		messageData.initPos.guiPosition_IPadFull = new Vector2( 330.0f, 1536.0f );
		messageData.initPos.guiPosition_IPhone4s = new Vector2( 150.0f, 640.0f );
		messageData.initPos.guiPosition_IPhone5 = new Vector2( 250.0f, 640.0f );
		messageData.endPos.guiPosition_IPadFull = new Vector2( 330.0f, 850.0f );
		messageData.endPos.guiPosition_IPhone4s = new Vector2( 150.0f, 345.0f );
		messageData.endPos.guiPosition_IPhone5 = new Vector2( 250.0f, 345.0f );

		// The delay is 0.0, so the arrow starts without waiting; it uses a 0.6 fade and a 0.5
		// loop. It points down and travels 40 units along y on the large layout (from 1090 to
		// 1050).
		GUIArrowData arrowData = GUIArrowData.Create( 0, 0.0f, 0.6f, 0.5f );
		arrowData.direction = TutorialArrow.DIRECTION.DOWN;
		arrowData.initPos.guiPosition_IPadFull = new Vector2( 1840.0f, 1090.0f );
		arrowData.initPos.guiPosition_IPhone4s = new Vector2( 865.0f, 450.0f );
		arrowData.initPos.guiPosition_IPhone5 = new Vector2( 1040.0f, 450.0f );
		arrowData.endPos.guiPosition_IPadFull = new Vector2( 1840.0f, 1050.0f );
		arrowData.endPos.guiPosition_IPhone4s = new Vector2( 865.0f, 430.0f );
		arrowData.endPos.guiPosition_IPhone5 = new Vector2( 1040.0f, 430.0f );

		step02 = new MessageTutorialStep( "shopTutorialStep2", m_TutorialController, messageData );
		step02.AddSaveState();
		step02.AddArrow( arrowData );
		Add( step02 );
	}
}
