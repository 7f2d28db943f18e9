/*
 * Runs one timed poison area. Init places it, stores the damage, starts every child PoisonMiniWave
 * with speedWave, and schedules EndWave after t seconds. AddEnemy damages each enemy at most once
 * until EndWave ends the children and clears the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoisonWave : MonoBehaviour {

	public PoisonMiniWave[] poisonMiniWaves;
	public List<EnemyIAController> enemies;

	public float speedWave=1;
	private Damage damage;

	void Awake () {
		useGUILayout = false;
	}

	
	void InitChilds()
	{
		poisonMiniWaves=new PoisonMiniWave[transform.childCount];
		int index=0;
		foreach(Transform tr in transform)
		{
			poisonMiniWaves[index]=tr.GetComponent<PoisonMiniWave>();
			index++;
		}
	}

	public void Init(Vector3 p, Damage d, float t)
	{
		transform.position=p;
		damage=d;
		// Children are gathered only when the array is empty, so a reused wave keeps its array.
		if(poisonMiniWaves.Length==0)
		{
			InitChilds();
		}
		for(int i=0;i<poisonMiniWaves.Length;++i)
		{
			poisonMiniWaves[i].gameObject.SetActive(true);
			poisonMiniWaves[i].Init(speedWave,this);
		}

		StartCoroutine(EndWave(t));
	}

	public IEnumerator EndWave(float t)
	{
		yield return new WaitForSeconds(t);
		for(int i=0;i<poisonMiniWaves.Length;++i)
		{
			poisonMiniWaves[i].End();
		}
		enemies.Clear();
	}

	public void AddEnemy(EnemyIAController e)
	{
		if(!enemies.Contains(e))
		{
			e.damageEnemy(damage);
			enemies.Add(e);
		}
	}
}
