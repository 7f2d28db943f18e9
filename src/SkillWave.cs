/*
 * Skill that starts a poison wave with damage and timeWave from the character's starting ground
 * position.
 */
using UnityEngine;

public class SkillWave : Skill {

	// Use this for initialization
	public Damage damage;
	public float timeWave = 10;
	public GameObject poisonWaveEffect;
	
	private GameObject poisonWaveObject;
	private PoisonWave poisonWave;
	private Vector3 pCharacter;
	
	
	
	private bool initFlag;
	
	private void Awake() 
	{
		useGUILayout = false;
	}

	void Start () {
		Transform cT = GameObject.Find("Character").transform;
		// Read once in Start with y flattened to zero, so the origin ignores later movement.
		pCharacter = new Vector3(cT.position.x,0,cT.position.z);
	}
	
	public override void Init() {
		poisonWaveObject = (GameObject) Instantiate(poisonWaveEffect, pCharacter, Quaternion.identity);
		poisonWave = poisonWaveObject.GetComponent<PoisonWave>();
		
		initFlag = true;
	}

	public override void ExecuteSkill() 
	{
        base.ExecuteSkill();

        // The effect is instantiated only on the first execution; later runs reuse it.
        if ( !initFlag ) 
			Init();
		
        poisonWave.Init(pCharacter, damage, timeWave);
    }
}
