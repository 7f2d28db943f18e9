using UnityEngine;
using System.Collections;


/// <summary>
/// Base for area skills that drop numElements shots on random points around the stage waypoints,
/// one per wait, then call End().
/// </summary>
public class SkillRain : Skill {
	
	// Configurable parameters.
	public Damage damagePerElement;
	public int numElements = 20;
	public float minTimeBetweenElements = 0.1f;
	public float maxTimeBetweenElements = 0.5f;
	public float maxRandomRadius = 2.0f;
	
	// Private attributes
	private Transform stageInfoTransform;
	private WayPointLogic[] wayPointsArray;
	
	// Initialization
	private void Awake () {
		useGUILayout = false;
	}
	
	// Use this for initialization
	protected virtual void Start () {
		// Needs an object named "StageInfo" in the scene; the waypoints are read once here, so
		// ones added later are never picked.
		stageInfoTransform = GameObject.Find("StageInfo").transform;
		wayPointsArray = stageInfoTransform.GetComponentsInChildren<WayPointLogic>();
	}
	
	// Activates rain skill
	public override void ExecuteSkill()
	{
        base.ExecuteSkill();
        Init();
        StartCoroutine(ExecuteSkillCoroutine());
	}
	
	// drops a shot in randomPoint
	protected virtual void DropShot(Vector3 randomPoint) {
	}
	
	// Gets a random point to shot
	private Vector3 GetRandomPointToShot(Vector3 wayPoint) {
		// Offset is uniform inside a disc of radius maxRandomRadius on the XZ plane; the waypoint
		// height is kept.
		Vector2 circlePoint = Random.insideUnitCircle * maxRandomRadius;
		wayPoint.x += circlePoint.x;
		wayPoint.z += circlePoint.y;
	
		return wayPoint;
	}
	// Gets a random circle zone where the player is
	private Vector3 GetRandomWayPoint() {
		// Range's int overload excludes the upper bound, so every index is valid; with no
		// waypoints this throws.
		int randomIndex = Random.Range(0, wayPointsArray.Length);
		return wayPointsArray[randomIndex].transform.position;
	}
	
	// Returns the time between elements
	private float GetRandomTimeBetweenElements() {
		return Random.Range(minTimeBetweenElements, maxTimeBetweenElements);
	}
	
	// Rain execution
	IEnumerator ExecuteSkillCoroutine() {
		// Each shot waits its interval after dropping, so the whole rain lasts about numElements
		// times that interval before End().
		for ( int numMeteor = 0; numMeteor < numElements; numMeteor++) {
			Vector3 randomPoint = GetRandomPointToShot(GetRandomWayPoint());
			DropShot(randomPoint);
			
			yield return (new WaitForSeconds(GetRandomTimeBetweenElements()));
		}
		End();
	}
}
