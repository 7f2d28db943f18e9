/*
 * Gives the editor a debug harness that sets up a test game: most setup calls (towers, strategic
 * objects, arrows, bow, bracer, wave jumps) are queued as delegates and run together by
 * ExecuteEditorActions, either on the M key or from GiveMeThings. A level reset is held separately
 * and always runs before the queue. Jumping to a wave, once run, waits until W is pressed.
 * LaunchWave jumps at once, and the 1 and 2 keys switch the game between normal and double speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EditorTool : MonoBehaviour {

	private Collector collector;
	public StageInfo stageInfo;
	public CharacterIAController character;
	public GameGUI gameGUI;

	GameObject bowObject, bracerObject;

	/// <summary>
	/// Holds at most one pending level reset; calling ChargeNewLevel again replaces it rather than
	/// adding another.
	/// </summary>
	System.Action chargeLevelAction;

	/// <summary>
	/// Stays null until Start runs, so the queueing methods must not be called before then.
	/// </summary>
	List<System.Action> actionList;

	GameController gameController;

	/// <summary>
	/// Set by the W key and cleared when a queued ChargeWave runs, so each wave jump needs a fresh
	/// W press after the queue is executed.
	/// </summary>
	bool launchWave;
	
	private void Awake()
	{
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {

		PrefabManager.Instance.LoadAllPrefabsInEditor();

		// GameObject.Find returns null for a missing name, so each of these objects must exist in
		// the scene or Start throws.
		this.collector = GameObject.Find("Collector").GetComponent<Collector>();
		this.stageInfo = GameObject.Find("StageInfo").GetComponent<StageInfo>();
		this.character = GameObject.Find("Character").GetComponent<CharacterIAController>();
		this.gameGUI   = GameObject.Find("GameGUI").GetComponent<GameGUI>();

		this.gameController = GameController.GetInstance();

		this.chargeLevelAction = null;

		this.actionList = new List<System.Action>();

	}

	public void AddSouls(int n){
		this.collector.AddSouls(n);
	}

	public void ChargeNewLevel(){
		this.chargeLevelAction = () => {
			this.gameController.DeleteBySlot("100");
			this.gameController.NewGameEditor("PartidaEditor", 100);
			
			this.gameGUI.ReloadPotionsBag();
			this.gameGUI.ReloadRecolector();

			// Fills the quiver from the first MAX_SLOTS keys in the dictionary's sorted order;
			// index only advances on a store, and any further arrows are skipped.
			SortedDictionary<GameObject, object> arrows = GameController.GetInstance().GetArrows();
			
			this.gameController.setCarcajSlot(CarcajInventory.MAX_SLOTS);

			CarcajInventory.Instance.Reset();
			int index = 0;	
			
			foreach(GameObject arrow in arrows.Keys){
				if(index<CarcajInventory.MAX_SLOTS){
		        	CarcajInventory.Instance.SetItem(index++, arrow);
	        	}
			}

			this.gameGUI.ReloadQuiverBag();

			this.collector.SetLevel(0);

		};
	}

	public void SetSouls(int n){
		this.collector.SetSouls(n);
	}

	/// <summary>
	/// When run, souls become the total from earlier waves plus the starting souls; for example,
	/// 300 earned before the wave and 200 initial souls gives 500.
	/// </summary>
	public void ChargeWave(int waveIndex){
		this.actionList.Add(() => {

			
			this.launchWave = false;
			
			int souls = this.stageInfo.GetSoulsPrevious(waveIndex);
			
			this.SetSouls(souls + collector.initSouls);
			
			StartCoroutine(ChargeWaveWait(waveIndex));	
		});
	}

	/// <summary>
	/// Not queued: runs immediately, adding this wave's souls on top of the current amount.
	/// </summary>
	public void LaunchWave(int waveIndex){
		AddSouls(this.stageInfo.GetSoulsOfWave(waveIndex));
		StartCoroutine(ChargeWaveCheat(waveIndex));	
	}

	/// <summary>
	/// Every wait here uses scaled time, so after pressing 2 each one-second wait lasts half a real
	/// second. The tutorial-step coroutine finishes before the GUI is told the 1-based wave number.
	/// </summary>
	IEnumerator ChargeWaveCheat(int waveIndex){
		this.stageInfo.EndAndDestroyWave();
			
		yield return new WaitForSeconds(1f);
		
		this.stageInfo.currentWave = waveIndex;

		yield return StartCoroutine(this.stageInfo.CheckWaveTutorialSteps());
		
		yield return new WaitForSeconds(1f);
		
		this.stageInfo.NotifyStartWaveToGUI(waveIndex+1);
		
		yield return new WaitForSeconds(1f);
		
		this.stageInfo.UpdateWave();
		this.stageInfo.GenerateIndexWave(waveIndex);
	}

	/// <summary>
	/// Polls every half second by starting a fresh copy of itself and ending the current one.
	/// Unlike ChargeWaveCheat, it sets currentWave before waiting and skips the tutorial steps.
	/// </summary>
	IEnumerator ChargeWaveWait(int waveIndex){
		
		if(this.launchWave){

			this.stageInfo.EndAndDestroyWave();
			this.stageInfo.currentWave = waveIndex;
			
			yield return new WaitForSeconds(1f);
			
			this.stageInfo.NotifyStartWaveToGUI(waveIndex+1);

			yield return new WaitForSeconds(1f);
			
			this.stageInfo.UpdateWave();
			this.stageInfo.GenerateIndexWave(waveIndex);

			yield return null;
		}else{
			
			yield return new WaitForSeconds(0.5f);
			
			StartCoroutine(ChargeWaveWait(waveIndex)); 
			
		}	
	}

	public void AddTower(Towers.TYPE type){

		this.actionList.Add(() => {
			GameObject towerObject= this.gameController.GetPrefab(type);

			if(towerObject.GetComponent<Towers>()!=null){
				// Skips types already unlocked, so queuing the same tower twice adds and persists
				// it once.
				if(!this.gameController.GetTowers()[towerObject]){	
					this.gameController.addTowerToInventory(type);

					this.gameController.CallPersist();
				}
			}

		});
	}

	/// <summary>
	/// Follows the same unlock-once-and-persist check as AddTower.
	/// </summary>
	public void AddStrategic(StrategicObject.TYPE type){
		this.actionList.Add(() => {
			GameObject strategicObject= this.gameController.GetPrefab(type);
			
			if(strategicObject.GetComponent<StrategicObject>()!=null){
				
				if(!this.gameController.GetStrategic()[strategicObject]){	
					this.gameController.addStrategicToInventory(type);
					
					this.gameController.CallPersist();
				}
			}

		});
	}

	public void AddArrow(Item.TYPE type){
		this.actionList.Add(() => {
			GameObject arrowObject = this.gameController.GetPrefab(PrefabManager.GameElement.ARROW, type);
			
			if(arrowObject.GetComponent<Arrow>()!=null){
				this.gameGUI.AddArrowToSlot(arrowObject);
			}
		});
	}

	public void RemoveArrow(Item.TYPE type){
		this.actionList.Add(() => {
			GameObject arrowObject = this.gameController.GetPrefab(PrefabManager.GameElement.ARROW, type);
			
			if(arrowObject.GetComponent<Arrow>()!=null){
				this.gameGUI.RemoveArrowInSlot(arrowObject);
			}
		});
	}


	public void SetBow(Item.TYPE type){
		this.actionList.Add(() => {
			// The field keeps the prefab from the last SetBow action run, since queued actions run
			// in call order.
			this.bowObject = this.gameController.GetPrefab(PrefabManager.GameElement.BOW, type);
		
			if(bowObject.GetComponent<Bow>()!=null){
				this.character.setBowEditorTool(this.bowObject);
			}
		});

	}

	public void SetBracer(Item.TYPE type){
		this.actionList.Add(() => {

			this.bracerObject = this.gameController.GetPrefab(PrefabManager.GameElement.BRACER, type);
			
			if(this.bracerObject.GetComponent<Bracer>()!=null){
				this.character.setBracerEditorTool(this.bracerObject);
			}
		});
	}

	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			Time.timeScale = 2f;		
		}
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			Time.timeScale = 1f;		
		}

		if (Input.GetKeyDown (KeyCode.W)) {
			this.launchWave = true;
		}

		if (Input.GetKeyDown (KeyCode.M)) {
			this.ExecuteEditorActions ();
		}
	}

	/// <summary>
	/// Souls are set before the queue runs, so a queued ChargeWave action later overwrites the
	/// 10000.
	/// </summary>
	public void GiveMeThings(){
		this.SetSouls (10000);
		
		this.ExecuteEditorActions();

	}

	/// <summary>
	/// The level reset runs first, so queued items are applied after the slot-100 game is
	/// recreated.
	/// </summary>
	void ExecuteEditorActions(){
		if(this.chargeLevelAction!=null){
			
			this.chargeLevelAction();

			this.chargeLevelAction = null;
		}

		if(this.actionList.Count>0){	

			foreach(System.Action action in this.actionList){
				action();
			}

			// Clearing afterwards means the next M press only runs actions queued since this one.
			this.actionList.Clear();
		}
	}

}
