/*
 * Describes a placed tower by its enum type and soul cost, and slides it toward a finish position
 * while emerge is true. Level and class strings are taken from the enum name, split at the
 * underscore.
 */
using UnityEngine;

public class Towers : MonoBehaviour {
	public enum TYPE{
		FIRE_0 = 4, 
		FIRE_1 = 5,	
		FIRE_2 = 6,	
		FIRE_3 = 7,	
		
		ELECTRIC_0 = 8,
		ELECTRIC_1 = 9,	
		ELECTRIC_2 = 10,	
		ELECTRIC_3 = 11,	
		
		ICE_0 = 12,	
		ICE_1 = 13,	
		ICE_2 = 14,	
		ICE_3 = 15,	
		
		STUN_0 = 16,	
		STUN_1 = 17,	
		STUN_2 = 18,	
		STUN_3 = 19,	
		
		POISON_0 = 20,	
		POISON_1 = 21,	
		POISON_2 = 22,	
		POISON_3 = 23,	
		
		EXPLODE_0 = 24,
		EXPLODE_1 = 25,	
		EXPLODE_2 = 26,	
		EXPLODE_3 = 27,	
	}
	public TYPE type;
	public int createSoulsCost;
	private Vector3 finishPos = Vector3.zero;
	public bool emerge = true;
	public GameObject levelUpObject;

	// Used to initialize variables value.
	private void Awake ()
	{
		useGUILayout = false;
	}

	// Use this for initialization
	private void Start () {

	}

	// Below are accessors for each stat, they function in the exact same manner

	public void SetFinishPos(Vector3 v) {
		finishPos = v;
	}

	public string GetLevel(){
		// Example: FIRE_2 gives "2", which becomes 3 and returns "3". This relies on each enum
		// name being a class, an underscore, then a number.
		string tmp = type.ToString().Split ('_')[1];
		int level = int.Parse (tmp);
		level++;
		return level.ToString();
	}

	public int GetSoulCost(){
		return createSoulsCost;
	}

	public GameObject GetLevelUpObject(){
		return levelUpObject;
	}
	
	// Update is called once per frame
	public void Update () {
		if(emerge) {
			// Each frame moves a fraction of the remaining distance, so the tower approaches
			// finishPos without exactly reaching it. The 0.1 distance check is what ends emerging.
			transform.position = Vector3.Lerp(transform.position, finishPos, Time.deltaTime * 20.0f);
			if(Vector3.Distance(transform.position, finishPos) < 0.1f) {
				emerge = false;
			}
		}
	}

	public string GetClass(){
		// Example: ICE_3 returns "ICE".
		return type.ToString().Split ('_')[0];
	}
}
