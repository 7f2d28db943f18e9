/*
 * Heavy enemy controller that adds a visor reference and turns off GUI layout in Awake.
 */
using UnityEngine;

public class GladiadorPesadoIAController : EnemyIAController {
	
	public GameObject visor;

	private void Awake(){
		useGUILayout = false;
	}

}
