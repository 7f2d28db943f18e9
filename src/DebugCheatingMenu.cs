/*
 * Shows a debug button that marks every stage finished on easy, then stops drawing it.
 */
using UnityEngine;

public class DebugCheatingMenu : MonoBehaviour {
	float width;
	float height;
	Rect allStagesActiveButton;
	bool allStagesActive;
	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	}

	void Start () {
		width = Screen.width * 0.2f;
		height = Screen.height * 0.1f;
		// At 1920x1080 the button is 384x108 at (1344, 972): on the bottom edge, half a button
		// width from the right.
		float buttonX = Screen.width - (width * 1.5f);
		float buttonY = Screen.height - height;
		this.allStagesActiveButton = new Rect (buttonX, buttonY, width, height);
	}

	void OnGUI(){

		if (this.allStagesActive)
						return;

		if (GUI.Button (this.allStagesActiveButton, "ALL STAGES ACTIVE")) {
			GameController.GetInstance ().SetAllStagesFinished (GameController.DIFFICULT.EASY);
			this.allStagesActive = true;
		}
	}

}
