/*
 * Turns a barrel into a one-shot explosive: a fire arrow entering its trigger plays a pooled
 * effect, ejects debris, damages enemies within the radius once each, and after a short delay
 * re-enables the parent's base collider and destroys the parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveBarrelLogic : MonoBehaviour {
	public int explosionDamage = 10;
	public float explosionRadious = 4;		// Radio que afecta la explosión
	
	private Damage  dBarrel = new Damage();
	private bool exploded = false;
	private GizmoSphere gizmoSphere;
	
	public EjectParts parts;
	public ParticleSystem pSystem;
	private PoolFX poolFX;
	public PoolFX.FX_TYPE fxType;
		
	void Awake(){
		useGUILayout = false;
		gizmoSphere = GetComponent<GizmoSphere>();
		gizmoSphere.radius = explosionRadious;
		
		// Damage and radius are copied once here, so changing explosionDamage or explosionRadious
		// after Awake does not change the gizmo or the damage dealt.
		dBarrel.type = Damage.TYPE.EXPLOSIVE;
		dBarrel.damage = explosionDamage;
	}
	
	void Start(){
		// The effect pool is looked up by object name; without an object named PoolFX the barrel
		// still explodes but plays no effect.
		GameObject tmpGO = GameObject.Find("PoolFX");
		if ( tmpGO != null ){
			poolFX = tmpGO.GetComponent<PoolFX>();
		}	
	}
	
	// Si recibe impacto de un proyectil, pasará algo
	void OnTriggerEnter(Collider other){
		Arrow arrow = other.GetComponent<Arrow>();
		// Only fire arrows set the barrel off. A flag prevents a second Explode if another fire
		// arrow enters before the object is destroyed.
		if(arrow != null && arrow.damage.type==Damage.TYPE.FIRE && !exploded){
				exploded = true;
				Explode();
		}
	}

	void Explode(){
		if(poolFX != null){
			poolFX.Play(fxType, transform.position, true);
		}
		parts.gameObject.SetActive(true);
		parts.Eject(true);
		
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadious);
        // Several colliders can share one root, so this list keeps each enemy from being damaged
        // more than once per blast.
        List<EnemyIAController> enemyControllers = new List<EnemyIAController>();
		foreach (var hitCollider in hitColliders)
		{
			EnemyIAController eiac = hitCollider.transform.root.GetComponent<EnemyIAController>();
            if (eiac != null && eiac.gameObject.activeSelf && Utils.SafeCompare(hitCollider.transform.root.tag, "enemy") && !enemyControllers.Contains(eiac)) {
                enemyControllers.Add(eiac);
                eiac.damageEnemy(dBarrel);
            }
		}
		StartCoroutine(DestroyThis(0.2f));
	}

    private System.Collections.IEnumerator DestroyThis(float t) {
        yield return new WaitForSeconds(t);
        // The parent must carry a StrategicObject whose baseElement has a BoxCollider; that
        // collider is turned back on before the parent, and this barrel with it, is destroyed.
        transform.parent.GetComponent<StrategicObject>().baseElement.GetComponent<BoxCollider>().enabled = true;
        Destroy(transform.parent.gameObject);
    }
}
