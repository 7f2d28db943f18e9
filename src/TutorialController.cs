/*
 * Keeps one lazily created controller that owns the tutorial state tree and stores each save
 * slot's completion flags. Init builds the root composite with the menu, game and shop tutorials
 * plus an idle NoTutorial state. Init must run before Load or Persist, because both dereference
 * RootState; until IsInit is set, the query methods return false or null. Load restores the flags
 * from the slot's document into the existing tree, Persist writes them back, and Reset tears the
 * tree down and drops the singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TutorialController : PersistenceManager.PersistantObject
{
    private TutorialController()
	{
	}
	
	public static TutorialController Instance
	{
		get
		{
			// The controller is created on first access. After Reset clears instance, the next
			// access builds a new one.
			if( instance == null )
			{
				instance = new TutorialController();
			}
			
			return instance;
		}
	}
	
	private static	TutorialController	instance;
	
	private GameController 		    gameControllerInstance;
	public	GameController		    GameControllerInstance{ get{ return gameControllerInstance; } set{ gameControllerInstance = value; } }
	
	private StageInfo stageInfo;
	
	private TutorialCompositeState  rootState;
	public	TutorialCompositeState	RootState { get{ return rootState; } set{ rootState = value; } }
	
	public bool IsInit { get; set; }
	
	public StageInfo CurrentStageInfo { get{ return stageInfo; } set{ stageInfo = value; } }
	
	public int GameSlot { get; set; }
	/// <summary>
	/// Slot documents are named with this prefix plus the slot number, so slot 2 is read from and
	/// written to tutorialState2.
	/// </summary>
	private string fileName = "tutorialState";
	
	public override void Persist()
	{
		Add( "gameSlot", GameSlot );
		
		// RootState is used without a null check, so Init must already have run.
		Hashtable tutorialStateTable = RootState.GetCompletionStatus();
		Add( "tutorialStatus", tutorialStateTable );
		
		WriteSlot( GameSlot );
	}
	
	private void WriteSlot( int slot )
	{
		PersistenceManager.GetInstance().Insert( fileName + slot, this, (Hashtable objInfo) => {
			return Utils.SafeCompare( Utils.SafeToString(objInfo["slotGame"]), Utils.SafeToString( Get("slotGame") ) );
		});
		
		// The object is inserted first and the slot's document is written afterwards, so the write
		// includes the entries added above.
		PersistenceManager.GetInstance().PersistDocument( fileName + slot );
	}
	
	public void Load( int gameSlot )
	{
		GameSlot = gameSlot;
		// A slot with no stored object gives a null table, which leaves every state's Completed
		// flag unchanged.
		PersistenceManager.ResetPersistenceManager();
		PersistenceManager.PersistantObject obj = GetBySlot( Utils.SafeToString( GameSlot ) );
		Hashtable tutorialStateTable = obj != null ? obj.Get( "tutorialStatus" ) as Hashtable : null;
		
		CreateTutorialStateMachine( RootState, tutorialStateTable );
	}

	/// <summary>
	/// Walks the saved table alongside the state tree. A key that names a leaf TutorialState sets
	/// its Completed flag from the value, and a key that names a composite recurses with the nested
	/// table. Keys that match neither are skipped.
	/// </summary>
	private void CreateTutorialStateMachine( TutorialCompositeState menuTutorialRootState, Hashtable menuTutorialRootStatusTable )
	{
		if( menuTutorialRootStatusTable != null )
		{
			foreach( DictionaryEntry entry in menuTutorialRootStatusTable )
			{
				string key = ( entry.Key as string );
				hfsm.State tutorialState = menuTutorialRootState.Get( key );
				
				if( tutorialState is TutorialState )
				{
					TutorialState myTutorialState = tutorialState as TutorialState;
					// This unboxing cast needs a stored bool; any other value type throws
					// InvalidCastException.
					myTutorialState.Completed = (bool) entry.Value;
				}
				else if( tutorialState is TutorialCompositeState )
				{
					TutorialCompositeState tcs = tutorialState as TutorialCompositeState;
					Hashtable options = ( entry.Value as Hashtable );
					
					CreateTutorialStateMachine( tcs, options );
				}
			}
		}
	}
	
	public override List<PersistenceManager.PersistantObject> GetList()
	{
		return PersistenceManager.GetInstance().Select( fileName + GameSlot, null );
	}

	public override void Delete()
	{
		PersistenceManager.GetInstance().Delete( fileName + GameSlot, (Hashtable objInfo) => {
			return Utils.SafeCompare( Utils.SafeToString(objInfo["slotGame"]), Utils.SafeToString( Get("slotGame") ) );
		});
		
		PersistenceManager.GetInstance().PersistDocument( fileName + GameSlot );
	}

	public bool IsTutorialCompleted( string tutorialName )
	{
		// Before Init this returns false instead of looking up the state.
		if( !IsInit )
			return false;
		
		ITutorialState myState = RootState.GetConcatenated( tutorialName ) as ITutorialState;
		return myState.Completed;
	}
	
	public void ResetTutorial( string tutorialName )
	{
		if( !IsInit )
			return;
		
		ITutorialState myState = RootState.GetConcatenated( tutorialName ) as ITutorialState; 
		myState.Reset();
	}
	
	public void SetNoTutorial()
	{
		// NoTutorial is the idle child that Init adds and selects.
		SetTutorialState( "NoTutorial" );
	}
	
	public ITutorialState SetTutorialState( string stateId )
	{
		if( !IsInit )
			return null;
		
		// Because the result is cast with as, a state that is not an ITutorialState yields null.
		return RootState.SetStates( stateId ) as ITutorialState;
	}
	
	public void Init()
	{
		// All children are added before Set selects NoTutorial. IsInit is set last, so the query
		// methods stay disabled until the tree is complete.
		RootState = new TutorialCompositeState( "root", this );
		RootState.Add( new MenuTutorialState( "menuTutorial", this ) );
		RootState.Add( new GameTutorialState( "gameTutorial", this ) );
        RootState.Add( new ShopTutorialState( "shopTutorial", this ) );
        RootState.Add( new TutorialState( "NoTutorial", this ) );

        RootState.Set( "NoTutorial" );
		
		IsInit = true;
	}

	public void Reset()
	{
		if( RootState != null )
		{
			// The tree is deactivated before it is destroyed and then dropped, so a later Init
			// builds a fresh tree.
			RootState.OnDeactivate();
			RootState.OnDestroy();
			RootState = null;
		}
		
		GameControllerInstance = null;
		GameSlot = 1;
		
		// Clearing the singleton makes the next Instance access create a new controller, while
		// callers that still hold this object keep the old one.
		instance = null;
	}
	
	public void CallPersist()
	{
		// The state is read here and the write runs on a new thread, and this method returns at
		// once without waiting for the write.
		Add( "gameSlot", GameSlot );
		Add( "tutorialStatus", RootState.GetCompletionStatus() );
		int slot = GameSlot;
		System.Threading.Thread sthread = new System.Threading.Thread( () => WriteSlot( slot ) );
		sthread.Start();
	}
	
	private PersistenceManager.PersistantObject GetBySlot( string slot )
	{
		// Matches on the stored gameSlot text and returns the first match, or null when nothing
		// matches.
		List<PersistenceManager.PersistantObject> lstFound = PersistenceManager.GetInstance().Select( fileName + slot, (Hashtable objInfo) => {
			return Utils.SafeCompare( Utils.SafeToString(objInfo["gameSlot"]), slot );
		});
		
		if( 0 < lstFound.Count )
		{
			return lstFound[0];
		}
		
		return null;
	}
	
	public static void CreateNewTutorial()
	{
		// Performs the same lazy creation as Instance but does not return the controller.
		if( instance == null )
		{
			instance = new TutorialController();
		}
	}
}
