/*
 * Runs one level: it counts each wave's enemies, souls and experience, builds and releases wave
 * enemies over time, steers moving enemies so they wait or switch rails, and decides win or loss.
 * Start totals every wave through ReadEnemiesInfo, builds the first wave unless a final boss is
 * set, then starts waves directly or after a tutorial. Each Wave.Generate coroutine activates its
 * enemies when their delay passes. destroyEnemy counts the wave down and, at zero, either wins the
 * level or builds the next wave in chargeCurrentPaths. enemyCache is shared by the rail logic and
 * the wave code and holds each moving enemy's latest path state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageInfo : MonoBehaviour {

	public string stageName = string.Empty;
	public string stageDescription = string.Empty;
	/// <summary>
	/// Start resets this to 0 and refills it with the sum of every wave's counted enemies, so the
	/// initializer value never takes effect; EnemyFinishPath counts it down.
	/// </summary>
	public int totalEnemy = 100;
	public int stagePoints = 0;
	public int stageMoney = 0;
	public int stageStars = 0;
	/// <summary>
	/// Counts enemies that left the stage alive; destroyEnemy compares it with the level
	/// controller's maximum.
	/// </summary>
	public int stageLostEnemy = 0;

	/// <summary>
	/// Holds Time.time when setup finishes; on the final level NotifyWinGame turns it into the
	/// elapsed play time.
	/// </summary>
	public float timeInScene = 0f;
	public float timeInWaveAttack = 0f;
	public int initTotalEnemy = 0;

	private GameGUI gameGui;
	/// <summary>
	/// Latches after the first win or loss so the end event and GUI notice fire only once.
	/// </summary>
	private bool endGame = false;
	
	[SerializeField]
	public List<GameObject> paths;
	[SerializeField]
	public List<Group> groups;
	[SerializeField]
	public List<Wave> waves;
	/// <summary>
	/// Index into waves of the wave now being built or run; destroyEnemy and UpdateWave both read
	/// it.
	/// </summary>
	public int currentWave = 0;
	public FinalBossIAController finalBoss;
	public GameController gameController = null;
	// contador de enemigos generados por tipo
	[SerializeField]
	public ListEnemyInfo enemyCounter = new ListEnemyInfo ();

	/// <summary>
	/// When true, each finished wave leads to the next through chargeCurrentPaths; when false and a
	/// final boss is set, the boss is told instead.
	/// </summary>
	public bool autogenerateEnemies = true;

	public bool isFinalLevel = false;
	
	/// <summary>
	/// Pool of inactive enemy objects that AddEnemyInWave reuses before it instantiates new ones.
	/// </summary>
	public List<GameObject> enemyDesactiveCache = new List<GameObject>();
	/// <summary>
	/// Maps a MoveEnemyController to the PathEnemyInfo it last reported; the rail checks read other
	/// enemies' positions from here.
	/// </summary>
	public Hashtable enemyCache = new Hashtable();
	
	/// <summary>
	/// Every enemy that UpdateWave creates is listed here so UnloadElementsInScene can tear them
	/// down.
	/// </summary>
	public List<GameObject> elementsToDestroy = new List<GameObject>();

	private LevelController levelController;

	/* Función por defecto que define una nueva Ola y notifica a la app */
	public static event System.Action OnNewWaveEvent = delegate {};
	/// <summary>
	/// Both events start with an empty delegate, so invoking them without subscribers does not
	/// throw.
	/// </summary>
	public static event System.Action OnEndLevelEvent = delegate {};

	public PoolFX poolFX;

	public int totalPossibleExpPoints = 0;

	/// <summary>
	/// Set by UnloadElementsInScene so that UpdateWave stops building waves while the scene is
	/// unloaded.
	/// </summary>
	private bool endScene = false;

	/// <summary>
	/// stageName is overwritten from the level controller in GenerateInitEnemies, so these checks
	/// match the loaded level only after setup.
	/// </summary>
	public bool IsFirstLevel {
		get {
			return this.stageName == "Level01";
		}
	}

	public bool IsSecondLevel {
		get {
			return this.stageName == "Level02";
		}
	}

	public bool IsThirdLevel {
		get {
			return this.stageName == "Level03";
		}
	}

	public bool IsFourthLevel {
		get {
			return this.stageName == "Level04";
		}
	}

	public bool IsFifthLevel {
		get {
			return this.stageName == "Level05";
		}
	}

	public bool IsSixthLevel {
		get {
			return this.stageName == "Level06";
		}
	}

	public bool IsSeventhLevel {
		get {
			return this.stageName == "Level07";
		}
	}

	public bool IsEigthLevel {
		get {
			return this.stageName == "Level08";
		}
	}

	public bool IsNinthLevel {
		get {
			return this.stageName == "Level09";
		}
	}

	public bool IsFourteenthLevel {
		get {
			return this.stageName == "Level14";
		}
	}

	/// <summary>
	/// True only while the last wave runs; for 5 waves that is currentWave == 4.
	/// </summary>
	public bool EndWaves {
		get {
			return this.currentWave == waves.Count - 1;
		}
	}

	void OnDestroy() {
		this.waves = null;
		this.groups = null;
		this.paths = null;
		this.enemyDesactiveCache = null;
		this.enemyCounter = null;
		this.enemyCache = null;
	}

	/// <summary>
	/// endScene is set before teardown begins so that no wave built later adds objects to the list
	/// being emptied.
	/// </summary>
	public void UnloadElementsInScene() {
		endScene = true;
		StartCoroutine(DestroyInstantiatedGO());
	}

	/// <summary>
	/// Spreads the work over frames: one object is deactivated per frame and then one destroyed per
	/// frame, and null entries cost no frame.
	/// </summary>
	IEnumerator DestroyInstantiatedGO ()
	{
		foreach (GameObject go in elementsToDestroy) {
			if (go != null) {
				go.SetActive (false);
				yield return null;
			}
		}
		foreach (GameObject go in elementsToDestroy) {
			if (go != null) {
				Destroy (go);
				yield return null;
			}
		}

		elementsToDestroy.Clear ();
	}

	/// <summary>
	/// The stage registers itself with the level controller here, before any Start runs.
	/// </summary>
	void Awake() {
		this.useGUILayout = false;
		this.endScene = false;
		this.levelController = LevelController.GetInstance ();
		this.levelController.Stage = this;
		// Without a final boss, waves must always chain by themselves; with one, the inspector
		// value is kept.
		if (this.finalBoss == null) {
			autogenerateEnemies = true;
		}
	}

	/// <summary>
	/// instantStageInfo must be set before ReadEnemiesInfo, because that method adds to this
	/// stage's enemyCounter.
	/// </summary>
	void CalculateTotalGameEnemyInfo () {
		int indexWaves = 0;
		ListEnemyInfo[] result = new ListEnemyInfo[this.waves.Count];
		foreach(Wave w in this.waves) {
			if(w.instantStageInfo == null) {
				w.instantStageInfo = this;
			}
			result[indexWaves] = w.ReadEnemiesInfo(this.groups);
			this.totalPossibleExpPoints += w.GetTotalExperience();
			indexWaves++;
			// GetTotalEnemies returns the counter that ReadEnemiesInfo just filled, so this sums
			// only the enemies active on the current difficulty.
			this.totalEnemy += w.GetTotalEnemies();
		}
		GenerateInitEnemies (result);
	}
	
	/// <summary>
	/// Builds a table that keeps, for each prefab, the largest count any single wave needs; if one
	/// wave has 3 of a prefab and another has 5, the entry is 5.
	/// </summary>
	private void GenerateInitEnemies (ListEnemyInfo[] countTotalEnemies)
	{
		// crear el hashtable que indica los enemigos que debo de crear
		Hashtable totalEnemies = new Hashtable ();
		for (int i = 0; i < countTotalEnemies.Length; i++) {
			ListEnemyInfo enemies = countTotalEnemies [i];
			foreach (ParEnemyInfo enemy in enemies.enemies) {
				if (!totalEnemies.ContainsKey (enemy.prefab)) {
					totalEnemies.Add (enemy.prefab, enemy.total);
				} else if (totalEnemies.ContainsKey (enemy.prefab) && ((int)totalEnemies [enemy.prefab] < enemy.total)) {
					totalEnemies [enemy.prefab] = enemy.total;
				}
			}
		}

		// With a final boss the first wave is not built here.
		if(this.finalBoss == null) {
			UpdateWave();
		}

		ResetAchievementsTrackers ();
		this.stageName = this.levelController.getLevelName ();
		TutorialInGameStepOrStartWaveGeneration ();
		// Taken after the totals are complete, so it keeps the starting enemy count.
		this.initTotalEnemy = this.totalEnemy;
		// Needs a GameObject named PoolFX in the scene, or GetComponent is called on null.
		this.poolFX = GameObject.Find ("PoolFX").GetComponent<PoolFX> ();
		this.timeInScene = Time.time;
	}
	
	/// <summary>
	/// The totals are zeroed before CalculateTotalGameEnemyInfo adds to them, so the serialized
	/// values are ignored.
	/// </summary>
	void Start () {
		this.gameGui = (GameGUI)FindObjectOfType (typeof(GameGUI));
		this.gameController = GameController.GetInstance ();
		this.currentWave = 0;
		this.totalPossibleExpPoints = 0;
		this.totalEnemy = 0;
		CalculateTotalGameEnemyInfo ();
	}

	private void ResetAchievementsTrackers() {
		ShotTimer.Reset ();
		SkullShotCounter.Reset ();
		SkullShotCounter.ResetContinous ();
		PotionCounter.Reset ();
		Arrow.ResetCounters ();
	}

	/// <summary>
	/// When the tutorial is running, wave start waits 0.9 seconds and goes through TryTutorial.
	/// </summary>
	private void TutorialInGameStepOrStartWaveGeneration() {
		if (TutorialController.Instance.IsInit) {
			Invoke ("TryTutorial", 0.9f);
		} else {
			StartWaveGeneration ();
		}
	}

	/// <summary>
	/// On levels 1 to 4 and 7 the level's tutorial is reset if the level has not been completed,
	/// and on all of these but level 4 a starting step is set.
	/// </summary>
	private void TryTutorial() {
		TutorialController.Instance.CurrentStageInfo = this;
		ITutorialState state = null;
		if (IsFirstLevel) {
			if ( !gameController.IsLevelComplete(levelController.getLevelName()) )
				TutorialController.Instance.ResetTutorial("gameTutorial:level01Tutorial");
			state = TutorialController.Instance.SetTutorialState("gameTutorial:level01Tutorial:tutorialStep1");
		} else if (IsSecondLevel) {
			if ( !gameController.IsLevelComplete(levelController.getLevelName()) )
				TutorialController.Instance.ResetTutorial("gameTutorial:level02Tutorial");
			state = TutorialController.Instance.SetTutorialState("gameTutorial:level02Tutorial:fireTowerTutorial");
		} else if ( IsThirdLevel ) {
			if ( !gameController.IsLevelComplete(levelController.getLevelName()) )
				TutorialController.Instance.ResetTutorial("gameTutorial:level03Tutorial");
			state = TutorialController.Instance.SetTutorialState("gameTutorial:level03Tutorial");
		} else if ( IsFourthLevel ) {
			if ( !gameController.IsLevelComplete(levelController.getLevelName()) )
				TutorialController.Instance.ResetTutorial("gameTutorial:level04Tutorial");
		} else if ( IsSeventhLevel ) {
			if ( !gameController.IsLevelComplete(levelController.getLevelName()) )
				TutorialController.Instance.ResetTutorial("gameTutorial:level07Tutorial");
			state = TutorialController.Instance.SetTutorialState("gameTutorial:level07Tutorial");
		}

		// Waves start here only when no step was set or the step is already completed; level 4
		// sets no step, so its waves start at once.
		if ( state == null || state.Completed )
			StartWaveGeneration();
	}

	/// <summary>
	/// Runs between waves inside chargeCurrentPaths, so the next wave is announced only after the
	/// tutorial step for its index is completed.
	/// </summary>
	public IEnumerator CheckWaveTutorialSteps() {
		if ( !TutorialController.Instance.IsInit )
			yield break;

		if ( IsFirstLevel ) {
			yield return StartCoroutine(CheckTutorialForWave(1, "gameTutorial:level01Tutorial:tutorialStep2"));
			yield return StartCoroutine(CheckTutorialForWave(2, "gameTutorial:level01Tutorial:tutorialStep3"));
		} else if ( IsSecondLevel ) {
			// The electric arrow step for wave 1 runs only when IsArrowInCarcaj returns true for
			// the electric type.
			if ( gameController.IsArrowInCarcaj(Item.TYPE.ELECTRIC) ) {
				yield return StartCoroutine(CheckTutorialForWave(1, "gameTutorial:level02Tutorial:electricArrowTutorial"));
			}

			yield return StartCoroutine(CheckTutorialForWave(2, "gameTutorial:level02Tutorial:lifeTutorialStep"));
		} else if ( IsFourthLevel ) {
			yield return StartCoroutine(CheckTutorialForWave(1, "gameTutorial:level04Tutorial"));
		}
	}

	/// <summary>
	/// Does nothing unless currentWave equals waveIndex; otherwise it sets the step and yields
	/// every frame until the step is completed.
	/// </summary>
	IEnumerator CheckTutorialForWave(int waveIndex, string statesIds) {
		if ( currentWave == waveIndex ) {
			ITutorialState state = TutorialController.Instance.SetTutorialState(statesIds);

			if ( state != null )
				while ( !state.Completed ) yield return null;
		}
	}

	/// <summary>
	/// Starts wave 0, which Start has already built through UpdateWave when no final boss is set.
	/// </summary>
	public void StartWaveGeneration() {
			if (this.autogenerateEnemies) {
				this.gameGui.ShowInitGamePanels ();
				this.GenerateIndexWave (0);
				this.autogenerateEnemies = true;
			}
	}

	/// <summary>
	/// Order matters here: the index moves forward, the new-wave event fires, tutorial steps
	/// complete, the GUI is told, the enemies are built, and only after waitTime does the wave
	/// begin releasing them.
	/// </summary>
	private IEnumerator chargeCurrentPaths(float waitTime) {
			if (this.autogenerateEnemies) {
				this.currentWave++;
				OnNewWaveEvent();
				yield return StartCoroutine(CheckWaveTutorialSteps());
				this.NotifyStartWaveToGUI (this.currentWave);
				this.UpdateWave ();
				yield return new WaitForSeconds(waitTime);
				GenerateIndexWave(this.currentWave);
			}
	}

	public void GenerateIndexWave(int n) {
		this.currentWave = n;
		// In the automatic flow NotifyStartWaveToGUI has already announced the wave, so this
		// announcement is only for the other case.
		if(!this.autogenerateEnemies) {
			this.gameGui.NotifyStartWaveAdvice(this.currentWave, this.EndWaves);
		}
		// n must be a valid index into waves; Generate runs until that wave is marked finished.
		StartCoroutine(this.waves[this.currentWave].Generate());
		
	}

	public void NotifyStartWaveToGUI(int waveIndex) {
		SoundPool.PlaySound("FX_WarHorn", SoundPool.SoundType.NO_REPEAT);
		this.gameGui.NotifyStartWaveAdvice (waveIndex, this.EndWaves);
	}
	
	// actualizar wave actual
	public void UpdateWave()
	{
		// Once unloading has begun, no new enemies are built.
		if ( endScene )
			return;

		Wave currWave = waves[currentWave];
		currWave.instantStageInfo = this;
		currWave.CreateWave(groups, paths, currentWave);

		// The wave's enemies list also keeps entries from earlier calls, and those can be added
		// again, so elementsToDestroy may hold duplicates; the teardown skips entries already
		// destroyed.
		foreach ( GameObject go in currWave.enemies) {
			this.elementsToDestroy.Add(go);
		}

	}
	
	// devuelve un enemigo desde la cache de inactivos
	public GameObject ContainsDesactiveEnemy(EnemyIAController.ENEMY_TYPE enemyType)
	{
		int i=0;
		GameObject go = null;
		
		// The loop stops once a match is found, so removing at i never causes an entry to be
		// skipped; null entries stay in the list.
		for(i=0; i<this.enemyDesactiveCache.Count && go == null; i++)
		{
			if(this.enemyDesactiveCache[i] != null)
			{
				EnemyIAController enemyIA = this.enemyDesactiveCache[i].GetComponent<EnemyIAController>(); // mirar por componente
				if(enemyIA != null && enemyIA.type == enemyType)
				{
					go = this.enemyDesactiveCache[i];
					this.enemyDesactiveCache.RemoveAt(i);
				}
			}
		}
		return go;
	}
	
	// adiciona un enemigo al pool
	public void AddToEnemyDesactiveCache(GameObject enemyGO)
	{
		// The Contains check keeps an enemy from being pooled twice and handed out to two spawns.
		if(!this.enemyDesactiveCache.Contains(enemyGO))
			this.enemyDesactiveCache.Add (enemyGO);
	}
	
	// determina en que momento un enemigo debe parar caminar (entra en rango de otro)
	// o decide cambiar de rail, si el rail donde esta delante de el esta libre y si lo puede hacer (esta en la misma pendiente)
	public void TrackMoveEnemyAlternative(MoveEnemyController me, float distanceStep, PathEnemyInfo pei, EnemyIAController.ENEMY_STATE enemyState)
	{	
		// Only enemies that are walking look ahead; every state still records its path info in
		// enemyCache at the end.
		if(enemyState == EnemyIAController.ENEMY_STATE.MOVING ||
		    enemyState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{
			int maskCollisionDetector = 1 << LayerMask.NameToLayer("CollisionDetector");
			
			// The ray starts at the enemy's collision detector and reaches distanceStep ahead, and
			// it hits only the CollisionDetector layer.
			Ray ray = new Ray(me.collisionDetector.transform.position, me.transform.forward);
			RaycastHit[] rhits = Physics.RaycastAll(ray.origin, ray.direction, distanceStep, maskCollisionDetector);
			
			bool waitEnemy = false;
			
			Debug.DrawRay(ray.origin, ray.direction.normalized * distanceStep, Color.cyan, 0.15f);
			
			// The first blocker found ends the scan, so an enemy waits on at most one other enemy
			// per call.
			for (int i = 0; i < rhits.Length && !waitEnemy; i++) {
				RaycastHit h = rhits[i];

				MoveEnemyController meFront = h.collider.transform.root.GetComponent<MoveEnemyController>();
				// The final boss never blocks movement. The cache lookup returns null for an enemy
				// not yet tracked, which is passed by.
				if(meFront != me && !Utils.SafeCompare(meFront.name, "EnemyFinalBoss")) {
					PathEnemyInfo peiFront = (PathEnemyInfo)enemyCache[meFront];
					if(peiFront == null) continue;

					// An enemy facing more than 135 degrees away, which means roughly toward this
					// one, is ignored rather than waited on.
					if(Vector3.Angle(me.transform.forward, meFront.transform.forward) > 135f) {
						continue;
					}

					// This branch covers a front enemy whose segment starts where this one's ends
					// and which is in its ignore state; this one waits only if they share a rail
					// and no side step is possible.
					if(pei.IsFinishSameInit(peiFront) && meFront.InIgnoreState()) {
						if(pei.IsSameRail(peiFront) && !CanChangeRailAlternative(me, pei)) {
							me.WaitEnemyInFront(meFront);
							waitEnemy = true;
						}
					} else {
						// A front enemy on different waypoints always blocks; on the same
						// waypoints it blocks only on the same rail when no side step is possible,
						// and CanChangeRailAlternative may move this enemy as a side effect.
						if(!pei.IsSameWPs(peiFront)) {
							me.WaitEnemyInFront(meFront);
							waitEnemy = true;
						} else
						if(pei.IsSameRail(peiFront) && !CanChangeRailAlternative(me, pei)) {
							me.WaitEnemyInFront(meFront);
							waitEnemy = true;
						}	
					}

				}
			}
		}
		
		// The entry is written after the checks, so other enemies see this one's new state on
		// their next call.
		if (enemyCache.ContainsKey (me)) {
			enemyCache[me] = pei;
		} else {
			enemyCache.Add (me, pei);
		}
	}
	
	// reviza si el enemigo puede cambiar de posicion, este mtodo es alternativo y mira el rail que viene en orden diferente
	public bool CanChangeRailAlternative(MoveEnemyController me, PathEnemyInfo pei)
	{
		// Random.Range with ints excludes the upper bound, so this picks from 1 to 9; even values,
		// 4 of 9, try +1 first and odd values, 5 of 9, try -1 first.
		int random = UnityEngine.Random.Range(1, 10);

		bool esteBool = false;
		int maskCollisionDetector = 1 << LayerMask.NameToLayer("CollisionDetector");
		// The direction is +1 or -1, one side each.
		float direction = random % 2 == 0 ? 1f : -1f;

		// The ray points against transform.right times direction and is 1 unit long, so a nearby
		// collision detector on that side blocks the step.
		Ray ray = new Ray(me.transform.position, me.transform.right * -1 * direction);
		RaycastHit rhit;

		// With 3 rails on rail 2, direction +1 fails the bounds check, so the other side is tried:
		// rail 2 is greater than 0, and if nothing is hit the enemy calls ChangeRail(-1).
		if(pei.CanLateralStep(direction) &&
			!Physics.Raycast(ray, out rhit, 1f, maskCollisionDetector)) {
			me.ChangeRail(direction);
			return true;
		} else {
			// If the first side is blocked, the other side is tried.
			direction = -direction;
			ray = new Ray(me.transform.position, me.transform.right * -1 * direction);

			if(pei.CanLateralStep(direction) &&
					!Physics.Raycast(ray, out rhit, 1f, maskCollisionDetector)) {
				me.ChangeRail(direction);
				return true;
			}
		}

		return esteBool;
	}
	
	// determina en que momento un enemigo debe parar caminar (entra en rango de otro)
	// o decide cambiar de rail, si el rail donde esta delante de el esta libre
	public void TrackMoveEnemy(MoveEnemyController me, PathEnemyInfo pei, float distanceStep)
	{
		// Every other tracked enemy is compared with this one, and each one ahead within
		// distanceStep on the same segment and rail makes it wait unless CanChangeRail succeeds.
		foreach (MoveEnemyController key in enemyCache.Keys) {
			if(key != me) {
				PathEnemyInfo peiKey = (PathEnemyInfo)enemyCache[key];

				if(pei.IsInFront(peiKey, distanceStep) 
				   && !CanChangeRail(me, pei, distanceStep) ) {
					me.WaitEnemyInFront (key);
				}
			} 
		}
		
		// The cache is written only after the enumeration over Keys ends, because changing a
		// Hashtable while it is enumerated throws.
		if (enemyCache.ContainsKey (me)) {
			enemyCache[me] = pei;
		} else {
			enemyCache.Add (me, pei);
		}
	}
	
	// inidica si el enemigo puede cambiar de posicion
	public bool CanChangeRail(MoveEnemyController me, PathEnemyInfo pei, float distanceStep)
	{
		// SelectLeftLateral raises pei.rail when the rail exists, and then the new rail is checked
		// for blockers.
		if(pei.SelectLeftLateral()) {
			bool selectedLeft = true;
			foreach (MoveEnemyController key in enemyCache.Keys) {
				if(key != me) {
					PathEnemyInfo peiKey = (PathEnemyInfo)enemyCache[key];
					
					if(pei.IsInFront(peiKey, distanceStep)) {
						selectedLeft = false;
					}
				} 
			}
			if(selectedLeft) {
				me.ChangeRail();
				return true;
			} else {
				// A blocked try is undone by stepping back, so on failure pei.rail ends where it
				// started; on 2 rails starting at 0, it goes to 1 and back to 0.
				pei.SelectRightLateral();
			}
		} else if(pei.SelectRightLateral()) {
			bool selectedRight = true;
			foreach (MoveEnemyController key in enemyCache.Keys) {
				if(key != me) {
					PathEnemyInfo peiKey = (PathEnemyInfo)enemyCache[key];
					
					if(pei.IsInFront(peiKey, distanceStep)) {
						selectedRight = false;
					}
				} 
			}
			if(selectedRight) {
				me.ChangeRail();
				return true;
			} else {
				// This restores the rail after a blocked step to the right.
				pei.SelectLeftLateral();
			}
		}
		return false;
	}

	public void destroyEnemy(GameObject enemy)
	{
		/* si el enemigo es destruido por el usuario se reduce energia
		 * si el tiempo no sobrepaso se reduce numero de enemigos y se lleva un contador */
		EnemyIAController eia = enemy.GetComponent<EnemyIAController> ();

		// Health above zero means the enemy left without being killed, so it counts as lost, and
		// reaching the maximum ends the level before any wave accounting.
		if (eia.health > 0) {
			this.stageLostEnemy ++;
			this.gameGui.NotifyLostEnemies ();
			if(this.stageLostEnemy >= this.levelController.getMaxLostEnemys()) {
				this.levelController.LosedLevel();
				return;
			}
		}

		// The cache is keyed by MoveEnemyController, so the lookup goes through that component.
		this.enemyCache.Remove(enemy.GetComponent<MoveEnemyController>());

		Wave wave = this.waves[this.currentWave];
		wave.totalEnemiesCounter--;
		// The enemy is taken to belong to the current wave; that wave's counter reaching zero
		// finishes it.
		if (wave.totalEnemiesCounter == 0) {
			wave.Finish();
			bool finish = true;
			// The level is won only when every wave is marked finished; the loop stops at the
			// first unfinished one.
			for (int i = 0; i < this.waves.Count && finish; i++) {
				finish &= this.waves[i].IsFinished();
			}
			if (finish) {
				this.levelController.WinLevel();
				return;
			} else if (this.autogenerateEnemies) {
				// wave.time is the pause before the next wave begins releasing enemies.
				StartCoroutine(this.chargeCurrentPaths(wave.time));
			} else if (this.finalBoss != null) {
				this.finalBoss.WaveFinished();
			}
		}
	}

	public float GetEnemiesLost() {
		// Gives the share of allowed losses still unused; 3 lost out of a maximum of 10 gives 0.7.
		return 1 - ((float)this.stageLostEnemy / this.levelController.getMaxLostEnemys());
	}

	public void ClearWave() {
		this.enemyCache.Clear ();
	}
	
	public Hashtable getEnemies()
	{
		return new Hashtable ();
	}
	
	public GameGUI getGameGUI()
	{
		return this.gameGui;
	}
	
	public int GetSoulsPrevious(int n) {
		int res = 0;
		// Sums the souls of waves 0 to n-1, so n must not exceed waves.Count.
		for (int i = 0; i < n; i++) {
			res += this.waves[i].GetTotalSouls();
		}
		return res;
	}

	public int GetSoulsOfWave(int waveIndex) {
		// An index at or above the wave count gives 0.
		int result = 0;
		if ( waveIndex < waves.Count )
			result = waves[waveIndex].GetTotalSouls();
		return result;
	}

	/// <summary>
	/// The wave is marked finished first, which ends its Generate loop, before its enemies are
	/// destroyed.
	/// </summary>
	public void EndAndDestroyWave() {
		Wave currentWaveObject = this.waves[this.currentWave];
		currentWaveObject.Finish();
		this.ClearWave();
		foreach (GameObject enemy in currentWaveObject.enemies) {
			Destroy(enemy);
		}
	}

	public void EnemyFinishPath()
	{
		// Counted down from the total of all waves; the loss fires when it reaches zero.
		totalEnemy--;
		if ( totalEnemy <= 0 )
		{
			this.NotifyLostGame();
		}
	}

	public void NotifyLostGame() {
		// The endGame latch makes repeated calls do nothing.
		if ( endGame )
			return;

		endGame = true;
		OnEndLevelEvent();
		if ( isFinalLevel )
			this.gameGui.NotifyLostLastLevelGame();
		else this.gameGui.NotifyLostGame();
	}

	public void NotifyWinGame() {
		// Uses the same latch as NotifyLostGame, so whichever is called first decides the outcome.
		if ( !endGame )
		{
			OnEndLevelEvent();
			endGame = true;
			// On the final level the time is measured and the achievement checked; on other levels
			// a played level is added only the first time the level is completed.
			if ( isFinalLevel ) {
				/* Tiempo total de partida */
				this.timeInScene = Time.time - this.timeInScene;
				
				AchievementController.GetInstance ().CheckAchievements ("ACHIEVEMENTS_NAME_KINGS SLAYER");
				this.gameGui.NotifyWinLastLevelGame ();
			}
			else
			{
				if (!gameController.IsLevelComplete(levelController.getLevelName()))
					gameController.AddPlayedLevel();
				this.gameGui.NotifyWinGame ();
			}
		}
	}

	public bool IsEndGame() {
		return this.endGame;
	}

	// ----------------------------------------------------------------------------
	[System.Serializable]
	public class ParEnemyInfo {
		public EnemyIAController.ENEMY_TYPE type;
		public GameObject prefab;
		public int total;
	}
	
	[System.Serializable]
	public class ListEnemyInfo {
		public List<ParEnemyInfo> enemies = new List<ParEnemyInfo> ();
		
		/// <summary>
		/// Increases the entry of a matching type or appends one with a total of 1; a non-null
		/// prefab replaces the stored one.
		/// </summary>
		public void AddEnemy(EnemyIAController.ENEMY_TYPE t, GameObject o = null) {
			bool finish = false;
			for ( int i = 0; i < enemies.Count && !finish; i++ ) {
				if ( enemies[i].type == t ) {
					enemies[i].total++;
					if ( o != null)
						enemies[i].prefab = o;
					finish = true;
				}
			}
			
			if ( !finish ) {
				ParEnemyInfo newEntry = new ParEnemyInfo();
				newEntry.type = t;
				newEntry.total = 1;
				if ( o != null)
					newEntry.prefab = o;
				enemies.Add(newEntry);
			}
		}

		public void Print() {
		}
	}
	// -----------------------------------------------------------------------------
	[System.Serializable]
	public class PathEnemyInfo {
		public GameObject wpInit;
		public GameObject wpFinish;
		public int wpIndex = 1;
		public int rail;
		public float step;
		public int totalRail;
		public float totalDistance;
		public float wpDistance;
		public GameObject[] miniPath = new GameObject[2]; 
		
		/// <summary>
		/// Returns true when p is on the same rail and segment and is 0 up to distance ahead; with
		/// own step 2.0, p.step 2.5 and distance 1, d is 0.5 and gives true, while p.step 1.5 gives
		/// false.
		/// </summary>
		public bool IsInFront(PathEnemyInfo p, float distance) {
			bool esteBool = false;

			if (p == null) return false;

			if(p.rail == this.rail && p.wpInit == this.wpInit 
			   && p.wpFinish == this.wpFinish) {
				float d = p.step - this.step;
					if (d >= 0f && d < distance)
						esteBool = true;
			}
			
			return esteBool;
		}
		
		public bool IsSameRail(PathEnemyInfo p) {
			bool esteBool = false;

			if(p.rail == this.rail && p.wpInit == this.wpInit 
			   && p.wpFinish == this.wpFinish)
				esteBool = true;

			return esteBool;
		}

		public bool IsSameWPs(PathEnemyInfo p) {
			bool esteBool = false;
			
			if(p.wpInit == this.wpInit 
			   && p.wpFinish == this.wpFinish)
				esteBool = true;
			
			return esteBool;
		}

		public bool IsFinishSameInit(PathEnemyInfo p) {
			bool esteBool = false;

			if(p.wpInit == this.wpFinish)
				esteBool = true;

			return esteBool;
		}
		
		/// <summary>
		/// Only checks bounds and does not change rail: +1 needs rail + 1 &lt; totalRail and any
		/// other direction needs rail &gt; 0.
		/// </summary>
		public bool CanLateralStep(float direction) {
			bool esteBool= false;
			
			if (direction > 0)
			{
				if (this.rail + 1 < this.totalRail)
					esteBool = true;
				else
					esteBool = false;
			}
			else 
			{
				if (this.rail > 0)
					esteBool = true;
				else
					esteBool = false;
			}
			
			return esteBool;
		}
		
		/// <summary>
		/// Unlike CanLateralStep, the two Select methods change rail when they succeed.
		/// </summary>
		public bool SelectLeftLateral() {
			bool esteBool = false;
			if (this.rail + 1 < this.totalRail)
			{
				this.rail++;
				esteBool = true;
			}
			return esteBool;
		}
		
		public bool SelectRightLateral() {
			bool esteBool = false;
			if (this.rail > 0)
			{
				this.rail--;
				esteBool = true;
			}
			return esteBool;
		}
	}

	[System.Serializable]
	public class PairGroup {		
		public GameObject enemy;
		public float seconds;
	}
	
	// esta clase es la que contiene cada uno de los grupos del juego, cada grupo correspondera a un camino de enemigo
	// en la curva en el minuto x, generara y enemigos
	[System.Serializable]
	public class Group {
		[SerializeField]
		public List<PairGroup> pairsGroup;
		/// <summary>
		/// One flag per pair, sized by Init, so Init must run again if pairsGroup changes length.
		/// </summary>
		private bool[] spawned;

		public void Init() {
			this.spawned = new bool[this.pairsGroup.Count];
			for (int i = 0; i < this.pairsGroup.Count; i++)
				this.spawned[i] = false;
		}

		public Group Clone() {
			Group clonedObject = new Group();
			// The clone shares the same pairsGroup list, but Init gives it its own spawn flags.
			clonedObject.pairsGroup = this.pairsGroup;
			clonedObject.Init();
			return clonedObject;
		}
	}
	
	// esta clase es la que modela una oleada esta contiene varios pares de enemgios por grupo
	// cada grupo tiene un indice y cada enemigo de dicho grupo tendra un indice de camino con la letra indice
	[System.Serializable]
	public class Wave {
		public int[] pathIndex;
		public int[] groupIndex; 
		public float time;
		private bool finished;

		/// <summary>
		/// Filled by ReadEnemiesInfo and counted down by StageInfo.destroyEnemy.
		/// </summary>
		public int totalEnemiesCounter;
		public float timeInWaveAttack = 0;
		public List < KeyValuePair < float, GameObject > > waveEnemyTimeList = new List < KeyValuePair < float, GameObject > >();

		public List<GameObject> enemies = new List<GameObject>();
		
		public bool IsFinished() {
			return this.finished;
		}
		
		public void Finish() {
			this.finished = true;
		}

		public int GetTotalEnemies() {
			return this.totalEnemiesCounter;
		}

		private int totalEnemiesSouls = 0;

		public int GetTotalSouls() {
			return totalEnemiesSouls;
		}
		
		private int totalExperience = 0;

		public int GetTotalExperience() {
			return totalExperience;
		}

		public StageInfo instantStageInfo;

		// guarda un resumen de enemigos generados que sera mostrado en el panel previo
		public ListEnemyInfo ReadEnemiesInfo (List < Group > groupList)
		{
			ListEnemyInfo retVal = new ListEnemyInfo ();
			// Uses the same seconds bands as CreateWave, so the counts match the enemies
			// CreateWave builds for the current difficulty.
			for (int i = 0; i < this.groupIndex.Length; i++) {
				int enemiesLength = groupList [this.groupIndex [i]].pairsGroup.Count;

				for (int j = 0; j < enemiesLength; j++) {
					EnemyInfo ei = groupList [this.groupIndex [i]].pairsGroup[j].enemy.GetComponent<EnemyInfo> ();
					EnemyIAController eia = ei.GetComponent<EnemyIAController>();
					EnemyIAController.ENEMY_TYPE enemyType = eia.type;

					float fSeconds = groupList [this.groupIndex [i]].pairsGroup [j].seconds;

					GameController.DIFFICULT appDifficult = LevelController.GetInstance().GetDifficult();

					// The seconds value also chooses the difficulty: above 2999 is HARD only, 2000
					// to 2999 exclusive is MEDIUM only, other values above 999 are EASY only, and
					// 999 or less counts on every difficulty.
					if (fSeconds > 2999) {
						if (appDifficult == GameController.DIFFICULT.HARD) {
							WriteEnemyInfo (ei.souls, ei.experience);
							this.instantStageInfo.enemyCounter.AddEnemy (enemyType, null);
							retVal.AddEnemy (enemyType, ei.gameObject);
						}
						continue;
					} else if (fSeconds < 2999 && fSeconds > 1999) {
						if (appDifficult == GameController.DIFFICULT.MEDIUM) {
							WriteEnemyInfo (ei.souls, ei.experience);
							this.instantStageInfo.enemyCounter.AddEnemy (enemyType, null);
							retVal.AddEnemy (enemyType, ei.gameObject);
						}
						continue;
					} else if (fSeconds > 999) {
						if (appDifficult == GameController.DIFFICULT.EASY) {
							WriteEnemyInfo (ei.souls, ei.experience);
							this.instantStageInfo.enemyCounter.AddEnemy (enemyType, null);
							retVal.AddEnemy (enemyType, ei.gameObject);
						}
						continue;
					}

					// Only values of 999 or less reach this point.
					WriteEnemyInfo (ei.souls, ei.experience);
					this.instantStageInfo.enemyCounter.AddEnemy (enemyType, null);
					retVal.AddEnemy (enemyType, ei.gameObject);
				}
			}
			
			return retVal;
		}

		/// <summary>
		/// Each counted enemy adds its souls and experience and raises the enemy counter by one.
		/// </summary>
		private void WriteEnemyInfo(int souls, int experience) {
			this.totalEnemiesSouls += souls;
			this.totalExperience += experience;
			this.totalEnemiesCounter ++;
		}
		
		// crea la ola, genera los enemigos y los agrega a el hashtable para ser procesados en el update
		public void CreateWave (List < Group > groupList, List < GameObject > paths, int indexWave)
		{
			// index grows for every pair, skipped ones included, so an enemy's name suffix is the
			// same on every difficulty.
			int index = 0;

			for (int i = 0; i < this.groupIndex.Length; i++) {
				for(int j = 0; j < groupList[this.groupIndex[i]].pairsGroup.Count; j++)
				{
					
					float fSeconds = groupList[this.groupIndex[i]].pairsGroup[j].seconds;
					
					GameController.DIFFICULT appDifficult = LevelController.GetInstance().GetDifficult();
					
					// The band offset is removed to get the real delay; 2005 on MEDIUM becomes a 5
					// second delay, and on other difficulties that pair is skipped.
					if(fSeconds > 2999 ) {
						if(appDifficult == GameController.DIFFICULT.HARD) {
							this.AddEnemyInWave(groupList, paths, indexWave, fSeconds - 3000.0f, i, j, index);
						}
						
						index ++;
						
						continue;
					} else if(fSeconds < 2999 && fSeconds > 1999) {
						if(appDifficult == GameController.DIFFICULT.MEDIUM) {
							this.AddEnemyInWave(groupList, paths, indexWave, fSeconds - 2000.0f, i, j, index);
						}
						
						index ++;
						
						continue;
					} else if(fSeconds > 999) {
						if(appDifficult == GameController.DIFFICULT.EASY) {
							this.AddEnemyInWave(groupList, paths, indexWave, fSeconds - 1000.0f, i, j, index);
						}
						
						index ++;
						
						continue;
					}
					
					this.AddEnemyInWave (groupList, paths, indexWave, fSeconds, i, j, index);
					
					index ++;
				}
			}
		}
		
		private void AddEnemyInWave(List < Group > groupList, List < GameObject > paths, int indexWave, float fSeconds, int i, int j, int index)
		{
			//El ultimo paso del path es el que contiene la posicion de inicio
			Transform init = paths [this.pathIndex[i]].GetComponent<PathLogic> ().wayPointsInit [0];
			
			// A pooled enemy of the same type is reused before a new one is instantiated.
			GameObject go = this.instantStageInfo.ContainsDesactiveEnemy (groupList[this.groupIndex[i]].pairsGroup[j].enemy.GetComponent<EnemyIAController>().type);
			// New enemies are placed at the first start waypoint of the path chosen by
			// pathIndex[i].
			if (go == null) {
				go = (GameObject)GameObject.Instantiate (groupList[this.groupIndex[i]].pairsGroup[j].enemy, init.position, init.rotation);
				go.name += "_" + index;
			} else {
				// The cache is keyed by MoveEnemyController.
				if(this.instantStageInfo.enemyCache.ContainsKey(go.GetComponent<MoveEnemyController>())) {
					this.instantStageInfo.enemyCache.Remove(go.GetComponent<MoveEnemyController>());
				}
				
				//Activate animations
				AnimationEnemyController aec = go.GetComponent<AnimationEnemyController> ();
				aec.ActivateEnemy ();
				
				//Activate Move Enemy
				MoveEnemyController mec = go.GetComponent<MoveEnemyController> ();
				mec.ActivateEnemy ();

				// A reused enemy keeps its old position until it is moved back to the path start
				// here.
				go.transform.position = init.position;
				
			}
			// Enemies are added to this list on every call and never removed here.
			this.enemies.Add (go);
			
			EnemyIAController eiac = go.GetComponent<EnemyIAController> ();
			eiac.InitPath (paths [this.pathIndex[i]], indexWave);
			
			//Se deja desahilitado hasta que se requiera empezar el recorrido
			this.waveEnemyTimeList.Add(new KeyValuePair<float, GameObject>(fSeconds, go));
			
			// Kept inactive until Generate releases it, which holds the enemy off the path until
			// its delay passes.
			go.SetActive (false);
		}

		public IEnumerator Generate() {
			// Keeps running each frame until Finish is called, even after every enemy has been
			// released.
			while(!this.finished) {
				int i = 0;
				while(i < this.waveEnemyTimeList.Count)
                {
                    KeyValuePair<float, GameObject> enemyEntry = this.waveEnemyTimeList[i];

					// The comparison is strict and time is added after the scan, so an enemy with
					// delay 0 misses the first frame at time 0 and is released on the next.
					float timeForEnemyToStart = enemyEntry.Key;
					
					//Revisar si es tiempo de sacarlo o no.
					if(timeForEnemyToStart < this.timeInWaveAttack)
					{							
						//Sacar el elemento de la pool
						GameObject go = enemyEntry.Value;
						if(go != null)
						{
							go.SetActive(true);

							// In a final-boss stage, an effect plays 1 unit above and 1 unit
							// behind the enemy on z as it appears.
							if (this.instantStageInfo.finalBoss != null) {
								Vector3 enemyPos = go.transform.position;
								enemyPos.y+=1;
								enemyPos.z-=1;

								this.instantStageInfo.poolFX.Play(PoolFX.FX_TYPE.INVOKE_ONE, enemyPos, true);
							}

							go.GetComponent<EnemyIAController>().StartPath(this.instantStageInfo);
						}
						
						//Quitar de la lista
						this.waveEnemyTimeList.Remove(enemyEntry);
					}
					
					// i is still advanced after a removal, so the entry that moves into slot i is
					// looked at on the next frame.
					i++;
				}
				
				// The wave's own clock only runs while this coroutine does, and it runs in scaled
				// time.
				this.timeInWaveAttack += Time.deltaTime;

				yield return null;
			}
		}
	}
}
