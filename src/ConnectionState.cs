/*
 * Builds the shop tutorial's connection sequence as three message steps added to this composite in
 * order: no connection, waiting for connection, connection successful. OnCreate initializes the
 * GUI factory before any step's message data is built. OnActivate resets completion each time the
 * state is entered. Each message's start and end positions are given separately for the tablet and
 * two phone layouts, and each starts at a larger y than it ends at.
 */
using UnityEngine;

/// <summary>
/// ConnectionState takes care of asking the user to connect to Internet.
/// </summary>
public class ConnectionState : TutorialCompositeState 
{

	private MessageTutorialStep 				stepNoConnection;
	private MessageTutorialStep 				stepWaitingForConnection;
	private MessageTutorialStep 				stepConnectionSuccesful;
		
	public ConnectionState(string id, TutorialController tutorialController) : 
			base(id, tutorialController)
	{
	}
			
	public override void OnCreate()
	{
		base.OnCreate();
		
		TutorialGUIFactory.Init();
		this.CreateNoConnectionState();
		this.CreateWaitingForConnectionState();
		this.CreateConnectionSuccesfulState();
	}

	public override void OnDestroy()
	{
		// Only the references are dropped here, before the base teardown; the steps themselves
		// were handed to the composite by Add.
		stepNoConnection = null;
		stepWaitingForConnection = null;
		stepConnectionSuccesful = null;
		
		base.OnDestroy();
	}
	
	public override void OnActivate()
	{
		base.OnActivate();
		// Clearing Completed lets the sequence run again when re-entered, and the waiting step has
		// its interaction switched off on every activation.
		Completed = false;
		stepWaitingForConnection.DisableInteraction();
	}

	private void CreateNoConnectionState()
	{
		GUIMessageData messageData = GUIMessageData.Create(0.6f, 0.8f, false);
		messageData.textKey = "MESSAGE_SHOP_NO_CONNECTION";
		// On tablet the message goes from (330, 1536) to (330, 850), a y change of 686; on both
		// phones y goes from 640 to 345.
		messageData.initPos.guiPosition_IPadFull = new Vector2(330, 1536);
		messageData.initPos.guiPosition_IPhone4s = new Vector2(150, 640);
		messageData.initPos.guiPosition_IPhone5 = new Vector2(250, 640);
		messageData.endPos.guiPosition_IPadFull = new Vector2(330, 850);
		messageData.endPos.guiPosition_IPhone4s = new Vector2(150, 345);
		messageData.endPos.guiPosition_IPhone5 = new Vector2(250, 345);
		stepNoConnection = new MessageTutorialStep("noConnectionState", m_TutorialController, messageData);
		stepNoConnection.Completed = false;
		// Of the three steps, only this one gets interaction enabled.
		stepNoConnection.AddEnableInteraction();

		this.Add(stepNoConnection);
	}

	private void CreateWaitingForConnectionState()
	{
		// Differs from the other two steps only in the first two Create arguments: here 0.6 and
		// 0.0, against 0.6 and 0.8 for no connection and 0.0 and 0.8 for success.
		GUIMessageData messageData = GUIMessageData.Create(0.6f, 0.0f, false);
		messageData.textKey = "MESSAGE_SHOP_WAITING_CONNECTION";
		messageData.initPos.guiPosition_IPadFull = new Vector2(330, 1536);
		messageData.initPos.guiPosition_IPhone4s = new Vector2(150, 640);
		messageData.initPos.guiPosition_IPhone5 = new Vector2(250, 640);
		messageData.endPos.guiPosition_IPadFull = new Vector2(330, 850);
		messageData.endPos.guiPosition_IPhone4s = new Vector2(150, 345);
		messageData.endPos.guiPosition_IPhone5 = new Vector2(250, 345);
		stepWaitingForConnection = new MessageTutorialStep("waitingForConnectionState", m_TutorialController, messageData);
		// This step hides its message on deactivation, while the success step uses AddHideMessage
		// instead.
		stepWaitingForConnection.AddHideMessageOnDeactivate();
		stepWaitingForConnection.Completed = false;
		this.Add(stepWaitingForConnection);

	}

	private void CreateConnectionSuccesfulState()
	{
		GUIMessageData messageData = GUIMessageData.Create(0.0f, 0.8f, false);
		messageData.textKey = "MESSAGE_SHOP_WAITING_CONNECTION";
		messageData.initPos.guiPosition_IPadFull = new Vector2(330, 1536);
		messageData.initPos.guiPosition_IPhone4s = new Vector2(150, 640);
		messageData.initPos.guiPosition_IPhone5 = new Vector2(250, 640);
		messageData.endPos.guiPosition_IPadFull = new Vector2(330, 850);
		messageData.endPos.guiPosition_IPhone4s = new Vector2(150, 345);
		messageData.endPos.guiPosition_IPhone5 = new Vector2(250, 345);		stepConnectionSuccesful = new MessageTutorialStep("connectionSuccesfulState", m_TutorialController, messageData);
		stepConnectionSuccesful.AddHideMessage();			
		stepConnectionSuccesful.Completed = false;
		this.Add(stepConnectionSuccesful);
	}
}
