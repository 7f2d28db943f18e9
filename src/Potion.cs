using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A potion: the stamina one is drunk (infinite stamina for timeStaminaUp), the others are thrown
/// and hurt the enemies around the point where they land with their damage type.
/// </summary>
public class Potion : MonoBehaviour {

	/// <summary>
	/// STAMINA to EXPLOSIVE are 0 to 6: the prize panel switches on these numbers and indexes its
	/// textures with them. HEALTH is the name the archer and the shop use for the drinkable potion,
	/// which the prizes, the prices and the sorting know as STAMINA, so both are the same value.
	/// </summary>
	public enum TYPE
	{
		STAMINA = 0,
		ICE = 1,
		FIRE = 2,
		ELECTRIC = 3,
		POISON = 4,
		STUN = 5,
		EXPLOSIVE = 6,
		HEALTH = STAMINA
	}

	public TYPE type;
	public int price;

	// Seconds of infinite stamina given by the drinkable potion.
	public float timeStaminaUp = 10f;

	// Damage made to every enemy within damage.radius of the landing point.
	public Damage damage;
	public PoolFX.FX_TYPE fxType;
	// Seconds of flight and height of the arc up to the landing point.
	public float timeFly = 0.6f;
	public float heightFly = 1.5f;

	private List<EnemyIAController> hittedEnemiesList = new List<EnemyIAController>();

	void Awake()
	{
		useGUILayout = false;
	}

	public int getPrice()
	{
		return price;
	}

	public void ThrowPotionTo(Vector3 point)
	{
		StartCoroutine(Fly(transform.position, point));
	}

	IEnumerator Fly(Vector3 origin, Vector3 point)
	{
		float t = 0;
		while(t < timeFly)
		{
			t += Time.deltaTime;
			float perc = Mathf.Clamp01(t / timeFly);
			// A parabola over the straight line, at its top half way.
			transform.position = Vector3.Lerp(origin, point, perc) + Vector3.up * (4f * heightFly * perc * (1f - perc));
			yield return null;
		}
		transform.position = point;
		Explode(point);
	}

	/// <summary>
	/// Each enemy is hurt once, whatever number of its colliders lie in the area.
	/// </summary>
	void Explode(Vector3 point)
	{
		GameObject poolGO = GameObject.Find("PoolFX");
		if(poolGO != null)
		{
			poolGO.GetComponent<PoolFX>().Play(fxType, point, true);
		}

		hittedEnemiesList.Clear();
		foreach(Collider c in Physics.OverlapSphere(point, damage.radius))
		{
			EnemyIAController e = c.transform.root.GetComponent<EnemyIAController>();
			if(e != null && !hittedEnemiesList.Contains(e))
			{
				hittedEnemiesList.Add(e);
				e.damageEnemy(damage.InRadius());
			}
		}

		Destroy(gameObject);
	}
}
