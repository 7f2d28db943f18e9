/*
 * Moves one poison wave segment in half-second steps along its local negative z, keeping it one
 * unit above PotionTerrain, and passes touched enemies to its PoisonWave. Init restarts the step
 * loop from the stored start, and End takes effect at the next step.
 */
using UnityEngine;
using System.Collections;

public class PoisonMiniWave : MonoBehaviour 
{
	//Crea ondas Mini para atravesar las colinas
	public Vector3 initPos;
	private float speed;
	private bool initFlag;
	private bool stopFlag;
	private PoisonWave poisonWave;

	void Awake ()
	{
		useGUILayout = false;
	}
	
	//Inicialización de las ondas mini
	public void Init (float s, PoisonWave pw)
	{
		// Only the first Init records the owner and start point, so later calls respawn at the
		// original position.
		if (!initFlag)
		{
			poisonWave = pw;
			initPos = transform.position;
			initFlag = true;
		}
		transform.position = initPos;
		speed = s;
		StartCoroutine (MoveWave ());
	}

	//Control de ondas 
	IEnumerator MoveWave () 
	{
		yield return new WaitForSeconds (0.5f);
		//Cuando lleguen a destino finaliza el proceso
		if (stopFlag)
		{
			// Cleared so a later Init can move again.
			stopFlag = false;
			particleSystem.Clear();
			gameObject.SetActive(false);
			yield break;
		} 

		//Ajusta la altura de la ola para simular las superficies del terreno
		int layer = LayerMask.NameToLayer ("PotionTerrain");
		int layermask = 1 << layer;
		// The ray starts 20 units above and reaches 30, finding terrain up to 10 below.
		Vector3 upVector = new Vector3 (transform.position.x, transform.position.y + 20.0f, transform.position.z);
		Vector3 nextPos = new Vector3 (0.0f, 0.0f, -speed);
		RaycastHit hit;
		if (Physics.Raycast(upVector, Vector3.down, out hit, 30.0f, layermask)) 
		{
			// Example: at y 5 with ground at 3, the offset is 3 + 1 - 5 = -2, ending at 4.
			nextPos.y = hit.point.y + 1.0f - transform.position.y;
		}
		
		transform.Translate (nextPos);
		// Each step starts a new coroutine instead of looping.
		StartCoroutine (MoveWave ());
	}
	
	//Finaliza las ondas
	public void End ()
	{
		stopFlag = true;
	}
	
	//Si la onda toca un enemigo se envía el mensaje para envenenarlo
	void OnTriggerEnter (Collider other) 
	{
		EnemyIAController enemy = other.transform.root.GetComponent<EnemyIAController>();
		if (poisonWave != null && enemy != null)
		{
			poisonWave.AddEnemy(enemy);
		}
	}
}
