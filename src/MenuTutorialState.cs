/*
 * Builds the main-menu tutorial as six steps inside a composite state. OnCreate runs the six
 * builders in sequence, and each builder adds its step to the composite as soon as the step is
 * built. Each builder fills arrow or message data with a start and end position for every
 * supported screen layout. The step references are kept as fields so OnDestroy can drop them
 * before the base teardown. Every activation reinitialises the tutorial GUI factory.
 */
using UnityEngine;

public class MenuTutorialState : TutorialCompositeState
{
	/// <summary>
	/// These fields point at the same objects that are passed to Add. They are cleared in
	/// OnDestroy.
	/// </summary>
	ArrowTutorialStep step01;
	ArrowTutorialStep step02;
	MessageTutorialStep step03;
	MessageTutorialStep step04;
	MessageTutorialStep step05;
	MessageTutorialStep step06;
	
	public MenuTutorialState( string id, TutorialController tutorialController ) : base( id, tutorialController )
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();
		
		// The builders run once per OnCreate, giving the step ids menuTutorialStep1 to
		// menuTutorialStep6.
		CreateTutorialStep1();
		CreateTutorialStep2();
		CreateTutorialStep3();
		CreateTutorialStep4();
		CreateTutorialStep5();
		CreateTutorialStep6();
	}
	
	public override void OnDestroy()
	{
		// Only this class's own references are dropped here; tearing down the added steps is left
		// to base.OnDestroy.
		step01 = null;
		step02 = null;
		step03 = null;
		step04 = null;
		step05 = null;
		step06 = null;
		
		base.OnDestroy();
	}
	
	public override void OnActivate()
	{
		base.OnActivate();
		// The GUI factory is initialised after the base activation, and this happens on every
		// activation rather than once at creation.
		TutorialGUIFactory.Init();
	}
	
	void CreateTutorialStep1()
	{
		// The arguments map to id, delayTime, fadeTime and loopTime, which gives id 0, a 0.75
		// delay, a 0.75 fade and a 0.5 loop.
		GUIArrowData data = GUIArrowData.Create( 0, 0.75f, 0.75f, 0.5f );
		data.direction = TutorialArrow.DIRECTION.DOWN;
		// Each position object holds one coordinate per supported screen layout, and the arrow
		// slides from initPos to endPos. On the large layout it travels from y 760 to 700, which
		// is 60 units. On the smaller layouts it travels from 320 to 290, which is 30 units.
		data.initPos.guiPosition_IPadFull = new Vector2( 924.0f, 760.0f );
		data.initPos.guiPosition_IPhone4s = new Vector2( 438.0f, 320.0f );
		data.initPos.guiPosition_IPhone5 = new Vector2( 525.0f, 320.0f );
		
		data.endPos.guiPosition_IPadFull = new Vector2( 924.0f, 700.0f );
		data.endPos.guiPosition_IPhone4s = new Vector2( 438.0f, 290.0f );
		data.endPos.guiPosition_IPhone5 = new Vector2( 525.0f, 290.0f );
		
		step01 = new ArrowTutorialStep( "menuTutorialStep1", m_TutorialController, data );
		Add( step01 );
	}
	
	void CreateTutorialStep2()
	{
		GUIArrowData data = GUIArrowData.Create( 0, 0.75f, 0.75f, 0.5f );
		data.direction = TutorialArrow.DIRECTION.DOWN;
		// This arrow also travels 60 units on the large layout (from 730 to 790) and 30 on the
		// first small layout (from 300 to 330).
		data.initPos.guiPosition_IPadFull = new Vector2( 1508.0f, 730.0f );
		data.initPos.guiPosition_IPhone4s = new Vector2( 703.0f, 300.0f );
		data.initPos.guiPosition_IPhone5 = new Vector2( 900, 300f );
		
		data.endPos.guiPosition_IPadFull = new Vector2( 1508.0f, 790.0f );
		data.endPos.guiPosition_IPhone4s = new Vector2( 703.0f, 330.0f );
		data.endPos.guiPosition_IPhone5 = new Vector2( 900.0f, 330.0f );
		
		step02 = new ArrowTutorialStep( "menuTutorialStep2", m_TutorialController, data );
		Add( step02 );
	}
	
	void CreateTutorialStep3()
	{
		// Both moveInTime and moveOutTime are 1.0 here. The panel slides from initPos to endPos,
		// for example from y 1536 to 750 on the large layout, with x fixed.
		GUIMessageData messageData = GUIMessageData.Create( 1.0f, 1.0f );
		messageData.textKey = "TUTORIAL_MENU_ELECTRICARROW";
		messageData.initPos.guiPosition_IPadFull = new Vector2( 330.0f, 1536.0f );
		messageData.initPos.guiPosition_IPhone4s = new Vector2( 150.0f, 640.0f );
		messageData.initPos.guiPosition_IPhone5 = new Vector2( 250.0f, 640.0f );
		messageData.endPos.guiPosition_IPadFull = new Vector2( 330.0f, 750.0f );
		messageData.endPos.guiPosition_IPhone4s = new Vector2( 150.0f, 300.0f );
		messageData.endPos.guiPosition_IPhone5 = new Vector2( 250.0f, 300.0f );
		
		// This arrow points left and moves along x with y fixed (from 600 to 540 on the large
		// layout). Its 0.5 fade is shorter than the 0.75 used in steps 1 and 2.
		GUIArrowData arrowData = GUIArrowData.Create( 0, 0.7f, 0.5f, 0.5f );
		arrowData.direction = TutorialArrow.DIRECTION.LEFT;
		arrowData.initPos.guiPosition_IPadFull = new Vector2( 600.0f, 230.0f );
		arrowData.initPos.guiPosition_IPhone4s = new Vector2( 255.0f, 105.0f );
		arrowData.initPos.guiPosition_IPhone5 = new Vector2( 360.0f, 102.0f );
		arrowData.endPos.guiPosition_IPadFull = new Vector2( 540.0f, 230.0f );
		arrowData.endPos.guiPosition_IPhone4s = new Vector2( 235.0f, 105.0f );
		arrowData.endPos.guiPosition_IPhone5 = new Vector2( 330.0f, 102.0f );
		
		step03 = new MessageTutorialStep( "menuTutorialStep3", m_TutorialController, messageData );
		// Steps 3 to 6 all call AddSaveState, while the two arrow-only steps do not.
		step03.AddSaveState();
		// The arrow is attached to the message step, so both are shown under one step id.
		step03.AddArrow( arrowData );
		Add( step03 );
	}
	
	void CreateTutorialStep4()
	{
		// This step has no arrow. It uses a 0.8 move-in instead of step 3's 1.0, with the same
		// panel positions.
		GUIMessageData messageData = GUIMessageData.Create( 0.8f, 1.0f );
		messageData.textKey = "TUTORIAL_MENU_EQUIPED_ELECTRICARROW";
		messageData.initPos.guiPosition_IPadFull = new Vector2( 330.0f, 1536.0f );
		messageData.initPos.guiPosition_IPhone4s = new Vector2( 150.0f, 640.0f );
		messageData.initPos.guiPosition_IPhone5 = new Vector2( 250.0f, 640.0f );
		messageData.endPos.guiPosition_IPadFull = new Vector2( 330.0f, 750.0f );
		messageData.endPos.guiPosition_IPhone4s = new Vector2( 150.0f, 300.0f );
		messageData.endPos.guiPosition_IPhone5 = new Vector2( 250.0f, 300.0f );
		
		step04 = new MessageTutorialStep( "menuTutorialStep4", m_TutorialController, messageData );
		step04.AddSaveState();
		Add( step04 );
	}
	
	public void CreateTutorialStep5()
	{
		GUIMessageData messageData = GUIMessageData.Create( 0.8f, 1.0f );
		messageData.textKey = "TUTORIAL_MENU_MESSAGE03_DARKBOOK";
		messageData.initPos.guiPosition_IPadFull = new Vector2( 330.0f, 1536.0f );
		messageData.initPos.guiPosition_IPhone4s = new Vector2( 150.0f, 640.0f );
		messageData.initPos.guiPosition_IPhone5 = new Vector2( 250.0f, 640.0f );
		messageData.endPos.guiPosition_IPadFull = new Vector2( 330.0f, 750.0f );
		messageData.endPos.guiPosition_IPhone4s = new Vector2( 150.0f, 300.0f );
		messageData.endPos.guiPosition_IPhone5 = new Vector2( 250.0f, 300.0f );
		
		// The arrows in steps 5 and 6 point up and use a 0.5 delay and a 0.5 fade. They travel 40
		// units along y on the large layout (from 366 to 326), and only their x differs (1044
		// here, 734 in step 6).
		GUIArrowData arrowData = GUIArrowData.Create( 0, 0.5f, 0.5f, 0.5f );
		arrowData.direction = TutorialArrow.DIRECTION.UP;
		arrowData.initPos.guiPosition_IPadFull = new Vector2( 1044.0f, 366.0f );
		arrowData.initPos.guiPosition_IPhone4s = new Vector2( 494.0f, 169.0f );
		arrowData.initPos.guiPosition_IPhone5 = new Vector2( 605.0f, 170.0f );
		arrowData.endPos.guiPosition_IPadFull = new Vector2( 1044.0f, 326.0f );
		arrowData.endPos.guiPosition_IPhone4s = new Vector2( 494.0f, 149.0f );
		arrowData.endPos.guiPosition_IPhone5 = new Vector2( 605.0f, 150.0f );

		step05 = new MessageTutorialStep( "menuTutorialStep5", m_TutorialController, messageData );
		step05.AddSaveState();
		step05.AddArrow( arrowData );
		Add( step05 );
	}
	
	public void CreateTutorialStep6()
	{		
		GUIMessageData messageData = GUIMessageData.Create( 0.8f, 1.0f );
		messageData.textKey = "TUTORIAL_MENU_MESSAGE04_SHOP";
		messageData.initPos.guiPosition_IPadFull = new Vector2( 330.0f, 1536.0f );
		messageData.initPos.guiPosition_IPhone4s = new Vector2( 150.0f, 640.0f );
		messageData.initPos.guiPosition_IPhone5 = new Vector2( 250.0f, 640.0f );
		messageData.endPos.guiPosition_IPadFull = new Vector2( 330.0f, 750.0f );
		messageData.endPos.guiPosition_IPhone4s = new Vector2( 150.0f, 300.0f );
		messageData.endPos.guiPosition_IPhone5 = new Vector2( 250.0f, 300.0f );
		
		GUIArrowData arrowData = GUIArrowData.Create( 0, 0.5f, 0.5f, 0.5f );
		arrowData.direction = TutorialArrow.DIRECTION.UP;
		arrowData.initPos.guiPosition_IPadFull = new Vector2( 734.0f, 366.0f );
		arrowData.initPos.guiPosition_IPhone4s = new Vector2( 345.0f, 144.0f );
		arrowData.initPos.guiPosition_IPhone5 = new Vector2( 420.0f, 140.0f );
		arrowData.endPos.guiPosition_IPadFull = new Vector2( 734.0f, 326.0f );
		arrowData.endPos.guiPosition_IPhone4s = new Vector2( 345.0f, 164.0f );
		arrowData.endPos.guiPosition_IPhone5 = new Vector2( 420.0f, 160.0f );

		step06 = new MessageTutorialStep( "menuTutorialStep6", m_TutorialController, messageData );
		step06.AddSaveState();
		step06.AddArrow( arrowData );
		Add( step06 );
	}
}
