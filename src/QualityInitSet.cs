/*
 * Awake caps the frame rate at 300 and forces quality level 0; Start then loads scene "0_init".
 */
using UnityEngine;

public class QualityInitSet : MonoBehaviour {

	void Awake(){
		useGUILayout = false;
		Application.targetFrameRate = 300;
		if (QualitySettings.GetQualityLevel () != 0) {
			QualitySettings.SetQualityLevel (0);	
		}
	}

	void Start () {
		Application.LoadLevel ("0_init");
	}
}
