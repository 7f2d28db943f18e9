/*
 * Keeps the state of the level being played in one shared instance: level detail, difficulty,
 * score record, chosen bow and bracer, and character and stage references set through the setters.
 * initTravelingToLevel prepares a level and opens the armour selection menu. LoadLevel then runs
 * LoadLevelCoroutine, which fills in default equipment, preloads the level sounds, destroys menu
 * and shop objects and loads the scene "Cap01_" plus the level name. The Character and Stage
 * setters must be called before methods that read those fields, such as SetUpCharacter,
 * GetStageStars or LosedLevel. QuitLevel unloads the sounds that LoadLevelCoroutine preloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController {
	/// <summary>
	/// Created on first GetInstance; ResetStageController replaces it, discarding every field set
	/// so far.
	/// </summary>
	private static LevelController instance = null;

	private CharacterIAController   character;
	private LevelDetail levelDetail;
	/// <summary>
	/// Limit on lost enemies, replaced by setStageDetail with the value for the current difficulty.
	/// </summary>
	private int             stageMaxEnemies = 100;
	private LevelDetail.LevelDetailInfo levelInfo;
	private StageInfo             stageInfo;
	private GameController.ScoreInfo    scoreInfo;
	
	private GameController.DIFFICULT levelDifficult = GameController.DIFFICULT.HARD;
	
	private string chapterName;
	private string stageName;
	
	/// <summary>
	/// These fields are filled from the level info in setStageDetail, not from the editor, because
	/// the class is not a component.
	/// </summary>
	public AudioClip backgroundMusic, effectsMusic;
	
	private GameObject bowSelected, bracerSelected;

	private GameController gameController;

	# region Initialization
	
	// Get instance singleton
	public static LevelController GetInstance(){
		if (instance == null) {
			instance = new LevelController();
		}		
		
		return instance;
	}
	
	public static LevelController ResetStageController(){
		instance = new LevelController();		
		return instance;
	}	
	
	
	public CharacterIAController Character {
		set{character = value;}
	}
	
	public StageInfo Stage {
		get{return stageInfo;}
		set{stageInfo = value;}
	}
	
	/**
	 * Initilized states for start scene
	 */
	public void initTravelingToLevel(LevelDetail.LevelDetailInfo levelInfo, GameController.DIFFICULT difficult){
		// The difficulty is stored first because setStageDetail chooses the lost-enemy limit by
		// levelDifficult.
		levelDifficult = difficult;
		setLevelName(levelInfo.logicName);
		setStageDetail(levelInfo);		
		setStageScoreInfo(GameController.GetInstance().GetScoreOf(levelInfo.logicName, difficult));
		initPreviewLevel();
	}

	/**
	 * Initialize preview GUI level
	 */
	public void initPreviewLevel(){
		ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.ARMORSELECTION);
	}

	public Hashtable getEnemyInStage(){
		return stageInfo.getEnemies ();
	}
	
	// Funciones relacionadas con el Nivel.
	public void setLevelName(string newName){
		stageName = newName;
	}
	
	public string getLevelName(){
		return stageName;
	}

	public int GetLevelMoney() {
		return stageInfo.stageMoney;
	}

	public int GetLevelPoints() {
		return stageInfo.stagePoints;
	}

	/// <summary>
	/// Health and lost each score 3 (at least 0.8), 2 (at least 0.4) or 1 point, and the sum maps
	/// to stars. For example, health 0.9 gives 3 and lost 0.5 gives 2, a sum of 5, which returns 2
	/// stars.
	/// </summary>
	public int GetStageStars() {
		float health = character.GetFinalHealth ();
		float lost = stageInfo.GetEnemiesLost ();
		
		int stars = 0;
		if (health >= 0.8) {
			stars += 3;
		} else if (health < 0.8 && health >= 0.4) {
			stars += 2;
		} else {
			stars++;
		}
		
		if (lost >= 0.8) {
			stars += 3;
		} else if (lost < 0.8 && lost >= 0.4) {
			stars += 2;
		} else {
			stars++;
		}
		
		// A sum of 6 gives 3 stars, 4 or 5 gives 2, and 2 or 3 gives 1.
		if (stars == 6) {
			return 3;
		} else if (stars > 3) {
			return 2;
		} else {
			return 1;
		}
	}
	 
	public GameController.DIFFICULT GetDifficult(){
		return levelDifficult;
	}
	
	public bool IsLevelComplete(){
		return scoreInfo.complete;
	}
	// Funciones relacionadas al Estado de los enemigos.
	
	public void AddPoints(int expPoints){
		// Points arriving before a stage is set are dropped.
		if (stageInfo == null) return;
		
		stageInfo.stagePoints += expPoints;
	}
	
	public int getMaxLostEnemys(){
		return stageMaxEnemies;
	}
	
	public int getActualLostEnemys(){
		return stageInfo.stageLostEnemy; 
	}
	
	public void AddMoney(int n){
		stageInfo.stageMoney += n;
		// Adding money also tells the game GUI to refresh its coin display.
		stageInfo.getGameGUI().NotifyCoins ();
	}		

	 
	public void AddStars(int n){
		stageInfo.stageStars += n;
	}
	
	/**
	 * Set up all detail info from config file about the level
	 */
	public void setStageDetail(LevelDetail.LevelDetailInfo levelInfo){
		this.levelInfo = levelInfo;
		// For any other difficulty value the limit keeps its previous value, 100 on a fresh
		// instance.
		if (levelDifficult == GameController.DIFFICULT.EASY) {
			stageMaxEnemies = levelInfo.maxLostEnemyEasy;
		}
		else if(levelDifficult == GameController.DIFFICULT.MEDIUM){
			stageMaxEnemies = levelInfo.maxLostEnemyMedium;
		}
		else if(levelDifficult == GameController.DIFFICULT.HARD){
			stageMaxEnemies = levelInfo.maxLostEnemysHard;
		}
		backgroundMusic = levelInfo.backgroundMusic;
		effectsMusic = levelInfo.effectsMusic;
	}

	public LevelDetail.LevelDetailInfo GetLevelInfoDetail(){
		return levelInfo;
	}
	
	/**
	 * Get actual score info of the current level
	 */
	public void setStageScoreInfo(GameController.ScoreInfo newScoreInfo)
	{
		scoreInfo = newScoreInfo;
	}
	
	public GameController.ScoreInfo getStageScoreInfo()
	{
		return scoreInfo;
	}

	public void SetBow(GameObject o){
		bowSelected = o;
	}
	
	public void SetBracer(GameObject o){
		bracerSelected = o;
	}
	
	#endregion
	// Otros Elementos para el control del escenario. No incluyen un estado.
	
	public void finishedItem(Item.TYPE type){
		character.finishedItem(type);
	}
	
	public void LoadLevel()
	{
		CoroutineController.LaunchCoroutine (LoadLevelCoroutine);
	}
	
	public IEnumerator LoadLevelCoroutine(){

		SkullFlurry.LogGoToBattle ();

		// This field must be set before InitLevel, because SetUpDefaultBracerAndBow reads it.
		gameController = GameController.GetInstance ();

		// Setup before scene loaded params
		InitLevel();
		
		// Before the level03 tutorial is done, fire potions are topped up to 5: with 2 in stock, 3
		// are added, and with 5 or more, none.
		if (stageName == "Level03") {
			if (!TutorialController.Instance.IsTutorialCompleted ("gameTutorial:level03Tutorial")) {
				int totalFirePotion = gameController.GetTotalPotionsOfType (Potion.TYPE.FIRE);
				if (totalFirePotion < 5) {
					gameController.addPotions (Potion.TYPE.FIRE, 5 - totalFirePotion);
				}
			}
		}
		
		// These clip names are the ones QuitLevel later unloads.
		if (backgroundMusic != null){
			SoundPool.LoadSoundForLevel (backgroundMusic.name);
		}
		
		if (effectsMusic != null){
			SoundPool.LoadSoundForLevel (effectsMusic.name);
		}

		SkullFlurry.LogPlayLevel (stageName, levelDifficult.ToString ());

		// Menu, shop and preview objects are found by name and destroyed before the scene loads;
		// any that are absent are skipped.
		SGMaterials.ClearMaterials();
		GameObject archerCameraGO = GameObject.Find ("ArcherCamera");
		if(archerCameraGO != null){
			GameObject.Destroy(archerCameraGO);
		}
		
		GameObject levelsGO = GameObject.Find ("Levels");
		if(levelsGO != null)
			GameObject.Destroy(levelsGO);

		GameObject shopRootGO = GameObject.Find ("Levels");
		if (shopRootGO != null)
			GameObject.Destroy (shopRootGO);

		GameObject Object3DGO = GameObject.Find ("3DObject(Clone)");
		if (Object3DGO != null)
			GameObject.Destroy (Object3DGO);

		GameObject Object3DiPadGO = GameObject.Find ("3DObjectIpad(Clone)");
		if (Object3DiPadGO != null)
			GameObject.Destroy (Object3DiPadGO);

		GameObject Object3DiPadPreviewGO = GameObject.Find ("3DObjectPreviewIPad(Clone)");
		if (Object3DiPadPreviewGO != null)
			GameObject.Destroy (Object3DiPadPreviewGO);

		GameObject Object3DShopGO = GameObject.Find ("3DShop(Clone)");
		if (Object3DShopGO != null)
			GameObject.Destroy (Object3DShopGO);

		GameObject Object3DShopIpadGO = GameObject.Find ("3DShopIpad(Clone)");
		if (Object3DShopIpadGO != null)
			GameObject.Destroy (Object3DShopIpadGO);
		
		if (ScreenControllerGUI.GetInstance () != null) {
			GameObject.Destroy(ScreenControllerGUI.GetInstance().gameObject);
		}

		Application.LoadLevel ("Cap01_"+stageName);

		// The coroutine ends only after Unity finishes loading the scene.
		while(Application.isLoadingLevel){
			yield return null;
		}
	}

	// Atm, traigo todos los elementos que necesito. Si necesitan procesarlos en el awake, usar los otros elementos en el loadLevel.
	private void InitLevel(){

		SetUpDefaultBracerAndBow ();


	}
	
	public void destroyedEnemy (GameObject e) {
		if(stageInfo != null)
			stageInfo.destroyEnemy(e);
	}
	
	public void EnemyFinishPath () {
		stageInfo.EnemyFinishPath ();
	}

	public bool IsLastLevel(){
		// Without level info the level never counts as last; otherwise it is last when its logic
		// name is "Level24".
		if (levelInfo == null) return false;

		return Utils.SafeCompare (levelInfo.logicName, "Level24");
	}

	public void PlayLevelMusic(){
		if (levelInfo == null) return;
		// "Level24" loops only the background clip; every other level loops both clips, each only
		// if present.
		if (!Utils.SafeCompare (levelInfo.logicName, "Level24")) {
			if (backgroundMusic != null){
				SoundPool.PlaySound (backgroundMusic.name, SoundPool.SoundType.LOOP);
			}
			
			if (effectsMusic != null){
				SoundPool.PlaySound (effectsMusic.name, SoundPool.SoundType.LOOP);
			}
		}
		else if (backgroundMusic != null){
			SoundPool.PlaySound (backgroundMusic.name, SoundPool.SoundType.LOOP);
		}
	}
	
	public void PlayLevelMusicIntro(){
		if (effectsMusic == null) return;
		// The effects clip doubles as the intro, played once as MUSIC_ONE rather than looped.
		SoundPool.PlaySound (effectsMusic.name, SoundPool.SoundType.MUSIC_ONE);
	}
	
	private void SetUpDefaultBracerAndBow(){
		// Defaults apply only when SetBow or SetBracer has not chosen an item, so a player
		// selection is kept.
		if(bowSelected == null){
			bowSelected = gameController.GetPrefab(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW);
		}
		if(bracerSelected == null){
			bracerSelected = gameController.GetPrefab(PrefabManager.GameElement.BRACER, Item.TYPE.HARD_LEATHER_BRACER);
		}
	}		 
	
	public void SetUpCharacter () {
		character.changeBow(bowSelected);
		character.changeBracer(bracerSelected);
		// Bow and bracer are swapped in first, and initWeapons runs after both.
		character.initWeapons ();
	}
	
	public void QuitLevel(){		
		// Both the background and the effects sounds preloaded for the level are unloaded.
		if (backgroundMusic != null)
			SoundPool.UnloadSoundForLevel (backgroundMusic.name);
		if (effectsMusic != null)
			SoundPool.UnloadSoundForLevel (effectsMusic.name);
	}
	
	 
	public void LosedLevel(){
		// The character is stopped before the stage is told of the result; WinLevel keeps the same
		// order.
		character.FinishGame ();
		stageInfo.NotifyLostGame ();
	}
	
	public void WinLevel(){
		character.FinishGame ();
		stageInfo.NotifyWinGame ();
	}
}
