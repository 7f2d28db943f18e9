/*
 * A debug screen that calls LoadGame with 0 on start. Each GUI pass draws buttons that add 100
 * coins or points, persist the game and recheck the matching achievements. It also draws a button
 * that persists achievements and labels with the current totals.
 */
using UnityEngine;

public class AchievementTest : MonoBehaviour {

	GameController gameController;
	AchievementController achievementController;

	public AchievementTest () {}

	void Start() {
		this.gameController = GameController.GetInstance ();
		this.achievementController = AchievementController.GetInstance ();

		this.gameController.LoadGame (0);
	}

	void OnGUI(){
		GUILayout.BeginArea( new Rect( 0, 0, Screen.width, Screen.height ) );
		GUILayout.BeginHorizontal();
		
		// Each add button keeps this order: add 100, persist the game state, then check only the
		// achievements under the COINS or POINTS key.
		if(GUILayout.Button("Mas monedas (klapaucius)", GUILayout.Width(200), GUILayout.Height(100) )){
			this.gameController.addMoney (100);
			GameController.GetInstance().CallPersist();
			this.achievementController.CheckAchievements ("COINS");	
		}
		
		if(GUILayout.Button("Mas puntos", GUILayout.Width(200), GUILayout.Height(100) )){
			this.gameController.addPoints(100);
			GameController.GetInstance().CallPersist();
			this.achievementController.CheckAchievements ("POINTS");	
		}

		if(GUILayout.Button("Persist", GUILayout.Width(200), GUILayout.Height(100) )){
			this.achievementController.Persist();	
		}

		GUILayout.Label("MONEY: "+this.gameController.getMoney()+"§" );
		GUILayout.Label("POINTS: "+this.gameController.getPoints() );
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
