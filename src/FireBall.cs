/*
 * Moves a fireball toward a point given by ThrowFireBall. On trigger contact, terrain destroys it,
 * or it damages the enemy it hits and is destroyed.
 */
using UnityEngine;


public class FireBall : MonoBehaviour
{
	private Damage damage;
	private Vector3 finishPos;
	public float speed;
	private bool move;
	private bool detectEnemy;

	private void Awake()
	{
		useGUILayout = false;
	}

	void Start()
	{
		// Applies to every object on these two layers, not just this fireball.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("FireBall"), LayerMask.NameToLayer("Tower"));
	}

	public void ThrowFireBall(Vector3 v, Damage d)
	{
		
		damage = d;
		finishPos = v;
		move = true;
	}
	
	void Update()
	{
		if(move) {
			Vector3 dir = (finishPos - transform.position).normalized;
			// Moves speed × deltaTime units along dir, at most one unit per frame: at speed 10 and
			// 0.02 seconds, the step is 0.2.
			transform.position = Vector3.Lerp(transform.position, transform.position + dir, Time.deltaTime * speed);
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(move && !detectEnemy) {
			if(collider.gameObject.layer == LayerMask.NameToLayer("PotionTerrain")){
				Destroy(gameObject);
			} else if(Utils.SafeCompare(collider.transform.root.tag, "enemy")){
				collider.transform.root.GetComponent<EnemyIAController>().damageEnemy(damage);
				// Destroy takes effect at the end of the frame, so this flag stops a second hit in
				// the same frame.
				detectEnemy = true;
				Destroy(gameObject);
			}
		}
	}
}
