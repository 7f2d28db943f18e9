/*
 * Plays an electric tower's visuals: a charge particle effect, a pooled explosion, and a lightning
 * ray drawn with two line renderers. ActiveRay turns on the shooter object and lays both renderers
 * as straight lines from the shooter to the enemy. A coroutine then flickers between the two
 * renderers and hides the shooter after about 0.25 seconds. ActiveRay starts a ray only while the
 * shooter is inactive, so it ignores calls while a ray is showing.
 */
using UnityEngine;
using System.Collections;

public class TowerAnimationElectric : TowerAnimation {

	public PoolFX.FX_TYPE explosionType;

	public ParticleSystem chargeEffect;

	public LineRenderer[] lineRendererList;

	public GameObject shooterGO;

	protected GameObject thunderRoot;

	protected int selectedRayRenderer;
	
	protected Transform shooterTrans;
	protected PoolFX poolFX;

	protected readonly int rayVertexSteps=5;

	void Awake()
	{
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {
		poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		shooterTrans=shooterGO.transform;
		// Both renderers need rayVertexSteps points before CreateRayToTarget sets indices 0 to 4.
		lineRendererList[0].SetVertexCount(rayVertexSteps);
		lineRendererList[1].SetVertexCount(rayVertexSteps);
		selectedRayRenderer=0;
	}

	public void ActiveCharge()
	{
		chargeEffect.Play();
	}
	
	public void ActiveExplosion(Vector3 v)
	{
		poolFX.Play(explosionType, v, true);
	}

	public void ActiveRay(Vector3 v)
	{
		if (!shooterGO.activeSelf)
		{
			shooterGO.SetActive(true);
			CreateRayToTarget(attackedEnemy.transform);
		}
	}
	
	public void CreateRayToTarget(Transform attackedEnemyTrans)
	{
		{
			Vector3 vertexTarget,vertexInc;
			for(int i=0;i<2;i++)
			{
				// Splits the shooter-to-enemy vector into four equal steps, so five points run
				// from the shooter to the enemy; an 8-unit gap gives 2-unit steps.
				vertexInc=(attackedEnemyTrans.position - shooterTrans.position)/(rayVertexSteps-1);
				//Calc Vertex Trayectory
				for(int j=0;j<rayVertexSteps;j++)
				{
					vertexTarget=shooterTrans.position+vertexInc*j;
					lineRendererList[i].SetPosition(j,vertexTarget);
				}
			}
		}
		
		lineRendererList[1].enabled=false;
		StartCoroutine(RayEffect());
	}

	IEnumerator RayEffect()
	{
		yield return new WaitForSeconds(0.05f);
		lineRendererList[0].enabled=false;
		lineRendererList[1].enabled=true;
		
		yield return new WaitForSeconds(0.05f);
		lineRendererList[0].enabled=true;
		lineRendererList[1].enabled=false;
		
		yield return new WaitForSeconds(0.05f);
		lineRendererList[0].enabled=false;
		lineRendererList[1].enabled=true;
		
		yield return new WaitForSeconds(0.05f);
		lineRendererList[0].enabled=true;
		lineRendererList[1].enabled=false;
		
		yield return new WaitForSeconds(0.05f);
		lineRendererList[0].enabled=true;
		lineRendererList[1].enabled=true;
		
		shooterGO.SetActive(false);
	}


}
