/*
 * Abstract base for tower animation components, holding the attacked enemy.
 */
using UnityEngine;

public abstract class TowerAnimation : MonoBehaviour {

	void Awake() {
		useGUILayout = false;
	}
	
	public GameObject attackedEnemy;
}
