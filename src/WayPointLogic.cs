/*
 * Lays out totalRails points one unit apart on x around this waypoint, and hands itself to the
 * MoveEnemyController of any enemy-tagged root that enters its trigger. While cover is missing, a
 * cover exit state falls back to STOP.
 */
using UnityEngine;
using System.Collections.Generic;

public class WayPointLogic : MonoBehaviour 
{	
	public Vector3[] rails;
	public List<EnemyIAController>[] railsEnemies;
	
	public Transform nextWP;
	public EnemyIAController.ENEMY_STATE exitState = EnemyIAController.ENEMY_STATE.STOP;
	public int totalRails = 3;
	
	public GameObject cover;
	
	protected virtual void Awake()
	{
		useGUILayout = false;

		rails = new Vector3[totalRails];
		railsEnemies = new List<EnemyIAController>[totalRails];

		for(int i = 0; i<totalRails; i++)
		{
			Vector3 newPos = transform.position;
			// Integer division centres the rails: with 3, the offsets are +1, 0 and -1; with 4,
			// they are +2, +1, 0 and -1.
			newPos.x -= i-(totalRails/2);
			rails[i] = newPos;

			railsEnemies[i] = new List<EnemyIAController>();
		}
	}

	void Update ()
	{
		if(exitState==EnemyIAController.ENEMY_STATE.COVER_MOVE || exitState==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
		{
			if(cover==null)
			{
				exitState = EnemyIAController.ENEMY_STATE.STOP;
			}
		}
	}

	public virtual void ResizeCollider(int n)
	{
		// Only the collider width changes here; the rail arrays keep the size they got in Awake.
		totalRails = n;
		Vector3 vecSize = this.GetComponent<BoxCollider>().size;
		vecSize.x = totalRails;
		this.GetComponent<BoxCollider>().size = vecSize;
	}

	void OnTriggerEnter(Collider collider)
	{
		if(collider.transform.root.tag.SafeCompare("enemy"))
		{
			collider.transform.root.GetComponent<MoveEnemyController>().ChangeWP(this);
		}
	}
}
