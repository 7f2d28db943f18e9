using UnityEngine;

/// <summary>
/// Developer shortcuts: U grants points, P advances or wins the wave, plus on-screen buttons.
/// </summary>
public class DebugCheating : MonoBehaviour {

	private float width;
	private float height;
	private StageInfo stageInfo;
	private Rect nextWaveButton;
	private Rect winButton;
	private Rect cheatButton;
	
	/// <summary>
	/// All buttons start disabled and nothing shown here enables them.
	/// </summary>
	private bool deactiveNextWave = true;
	private bool deactiveWin = true;
	private bool deactiveCheat = true;
	
	void Awake(){
	}
	
	void Start () {
		width = Screen.width*0.1f;
		height = Screen.height*0.05f;
		// Three buttons sit in a row at the bottom right, each a tenth of the screen wide and a
		// twentieth high.
		float x = Screen.width - width*2;
		float y = Screen.height - height;
		nextWaveButton = new Rect(x+width,y,width,height);
		winButton = new Rect(x,y,width,height);
		cheatButton = new Rect(x-width,y,width,height);
		this.stageInfo = this.FindStageInfo();
		
	}
	
	void Update(){
		if(Input.GetKeyDown(KeyCode.U)){
			// Adds 750 points and saves them at once.
			GameController.GetInstance().addPoints(750);
			GameController.GetInstance().CallPersist();
		}
		
		if(Input.GetKeyDown(KeyCode.P)){
			stageInfo = FindStageInfo();
			EditorTool editorTool = GameObject.Find("EditorTool").GetComponent<EditorTool>();
			if(stageInfo.EndWaves){
				LevelController.GetInstance().AddPoints(stageInfo.totalPossibleExpPoints);
				LevelController.GetInstance().WinLevel();
				deactiveNextWave = true;
				deactiveWin = true;
				deactiveCheat = true;
			}else{
				// Launches the next wave until the stage reports EndWaves, then awards the stage's
				// full experience and wins.
				editorTool.LaunchWave(stageInfo.currentWave+1);
			}
		}
	}
	
	void OnGUI () {		
		
		if(!deactiveNextWave && GUI.Button(nextWaveButton,"NEXT WAVE")){
			stageInfo = FindStageInfo();
			EditorTool editorTool = GameObject.Find("EditorTool").GetComponent<EditorTool>();
			if(stageInfo.EndWaves){
				LevelController.GetInstance().AddPoints(stageInfo.totalPossibleExpPoints);
				LevelController.GetInstance().WinLevel();
				deactiveNextWave = true;
				deactiveWin = true;
				deactiveCheat = true;
			}else{
				editorTool.LaunchWave(stageInfo.currentWave+1);
			}
		}
		
		if(!deactiveWin && GUI.Button(winButton,"WIN")){	
			stageInfo = FindStageInfo();
			if (stageInfo!=null){
			LevelController.GetInstance().AddPoints(stageInfo.totalPossibleExpPoints);
			LevelController.GetInstance().WinLevel();
			deactiveNextWave = true;
			deactiveWin = true;
			deactiveCheat = true;
			}
		}
		
		if(!deactiveCheat && GUI.Button(cheatButton,"CHEAT")){	
			EditorTool editorTool = GameObject.Find("EditorTool").GetComponent<EditorTool>();
			editorTool.ChargeNewLevel();
			editorTool.GiveMeThings();
			deactiveCheat = true;
		}
		
		
	}
	
	/// <summary>
	/// Returns the cached StageInfo if present; otherwise looks up the object named StageInfo,
	/// which may give null.
	/// </summary>
	private StageInfo FindStageInfo(){
		if(stageInfo!=null){
			return stageInfo;
		}
		GameObject gameObjStage = GameObject.Find("StageInfo");
		if(gameObjStage==null){
			return null;
		}
		return gameObjStage.GetComponent<StageInfo>(); 
	}
}
