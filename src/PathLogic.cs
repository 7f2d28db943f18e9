/*
 * Builds railsCount parallel rails by shifting each initial waypoint sideways along its right
 * vector, and sums the path length. It then hands enemies the child transforms of one rail through
 * a PathEnemyInfo passed by ref. GiveMeFirstRail puts an enemy on the middle rail at the first
 * segment. ChangeRail switches rails but keeps the segment, and GetNewWP advances to the next
 * segment. Awake has to run before any of these, because it builds the rails.
 */
using UnityEngine;

public class PathLogic : MonoBehaviour 
{
	
    public GameObject[] rails;	
	public Transform[] wayPointsInit;
	
	public float distance;
	public int lastRail;
	
	public int railsCount = 3;	
		
	// Use this for initialization
	void Awake () 
	{
		useGUILayout = false;
		rails = new GameObject[railsCount];
		
		int i = 0;
		Vector3 previousWPPosition = Vector3.zero;
		foreach(Transform wp in wayPointsInit)
		{
			wp.GetComponent<WayPointLogic>().ResizeCollider(railsCount);

            i++;
			// The first waypoint only seeds previousWPPosition; each later one adds its distance
			// from the one before it.
			if(i > 1) {
                distance += Vector3.Distance(wp.position, previousWPPosition);	
				previousWPPosition = wp.position;
			} 
			else {
				previousWPPosition = wp.position;
			}	
		}
		
		for(int j=0; j < railsCount; j++)
		{
			GameObject rail = new GameObject("rail_" + j);
			rail.transform.position = Vector3.zero;
			
			i = 0;
			foreach(Transform wp in wayPointsInit)
			{
				Vector3 railPosition = wp.position;
				// railsCount/2 is integer division. With 3 rails, the offsets for j 0, 1 and 2 are
				// -1, 0 and 1, so rail 0 sits one unit to the right of the waypoint and rail 2 one
				// unit to the left.
				railPosition -= ( j - railsCount/2 ) * wp.right;
				
				// Children are added in waypoint order, so child index i on every rail matches
				// wayPointsInit[i].
				GameObject oneWP = new GameObject( i+"_"+wp.name );
				oneWP.transform.position = railPosition;
				oneWP.transform.parent = rail.transform;
				i++;
			}
			
			rails[j] = rail;
		}
		
		for(int j=0; j < railsCount; j++)
		{	
			rails[j].transform.parent = transform;
		}
	}
	
	public Transform[] GiveMeFirstRail(ref StageInfo.PathEnemyInfo pathEnemyInfo)
	{	
		// Middle rail: 3 rails give index 1, and 4 rails give ceil(1.5), which is 2.
		lastRail = Mathf.CeilToInt( (railsCount - 1) * 0.5f );
		GameObject railObject =  rails[lastRail];
		pathEnemyInfo.rail = lastRail;
		pathEnemyInfo.totalRail = railsCount;	
		pathEnemyInfo.totalDistance = distance;
		
		Transform[] childs = new Transform[railObject.transform.childCount];
		int i = 0;
		foreach(Transform child in railObject.transform){
			childs[i] = child;
			i++;
		}
		
		// Segment 1 runs from child 0 to child 1, so at least two waypoints are needed.
		pathEnemyInfo.wpIndex = 1;
		pathEnemyInfo.step = 0f;
		pathEnemyInfo.wpInit = wayPointsInit[0].gameObject;	
		pathEnemyInfo.wpFinish = wayPointsInit[1].gameObject;					
		pathEnemyInfo.miniPath = new GameObject[2];
		pathEnemyInfo.miniPath[0] = childs[pathEnemyInfo.wpIndex-1].gameObject;
		pathEnemyInfo.miniPath[1] = childs[pathEnemyInfo.wpIndex].gameObject;		
		pathEnemyInfo.wpDistance = Vector3.Distance(  pathEnemyInfo.miniPath[0].transform.position, pathEnemyInfo.miniPath[1].transform.position);	
		return childs;
	}
	
	public Transform[] ChangeRail(ref StageInfo.PathEnemyInfo pathEnemyInfo, float f)
	{
		// A positive f moves to a higher rail index; zero or a negative f moves to a lower one.
		// Both stop at the end rails, and wpIndex and step are kept, so the enemy keeps its
		// progress along the segment.
		if( f > 0) {			
			if( pathEnemyInfo.rail + 1 < pathEnemyInfo.totalRail ) {
				pathEnemyInfo.rail++;
			}
		}
		else {
			if(pathEnemyInfo.rail > 0 ) {
				pathEnemyInfo.rail--; 
			}
		}
		
		GameObject railObject =  rails[pathEnemyInfo.rail];
		Transform[] childs = new Transform[railObject.transform.childCount];
		int i = 0;
		foreach(Transform child in railObject.transform){
			childs[i] = child;
			i++;
		}
		
		pathEnemyInfo.miniPath[0] = childs[pathEnemyInfo.wpIndex-1].gameObject;
		pathEnemyInfo.miniPath[1] = childs[pathEnemyInfo.wpIndex].gameObject;
		pathEnemyInfo.wpDistance = Vector3.Distance(  pathEnemyInfo.miniPath[0].transform.position, pathEnemyInfo.miniPath[1].transform.position);	
		return childs;
	}
	
	/// <summary>
	/// Rebuilds the segment on the current rail without moving to another rail.
	/// </summary>
	public Transform[] ChangeRail(ref StageInfo.PathEnemyInfo pathEnemyInfo)
	{
		GameObject railObject =  rails[pathEnemyInfo.rail];
		Transform[] childs = new Transform[railObject.transform.childCount];
		int i = 0;
		foreach(Transform child in railObject.transform){
			childs[i] = child;
			i++;
		}		
		pathEnemyInfo.miniPath[0] = childs[pathEnemyInfo.wpIndex-1].gameObject;
		pathEnemyInfo.miniPath[1] = childs[pathEnemyInfo.wpIndex].gameObject;
		pathEnemyInfo.wpDistance = Vector3.Distance(  pathEnemyInfo.miniPath[0].transform.position, pathEnemyInfo.miniPath[1].transform.position);	
		return childs;
	}
	
	public void GetNewWP(ref StageInfo.PathEnemyInfo pathEnemyInfo, Transform[] childs)
	{		
		pathEnemyInfo.wpInit = pathEnemyInfo.wpFinish;	
		int wpIndex = -1;
		// The loop stops before the last waypoint. When wpFinish is the final waypoint, wpIndex
		// stays -1 and wpFinish becomes null, which marks the end of the path.
		for(int i=0; i < wayPointsInit.Length-1; i++)
		{
			if(wayPointsInit[i] == pathEnemyInfo.wpFinish.transform){				
				wpIndex = i + 1;
			}		
		}
		
		if( wpIndex == -1 ) {
			pathEnemyInfo.wpFinish = null;			
		} 
		else {
			pathEnemyInfo.wpFinish = wayPointsInit[wpIndex].gameObject;	
			pathEnemyInfo.wpIndex++;				
			
			pathEnemyInfo.miniPath[0] = childs[pathEnemyInfo.wpIndex-1].gameObject;
			pathEnemyInfo.miniPath[1] = childs[pathEnemyInfo.wpIndex].gameObject;
			pathEnemyInfo.wpDistance = Vector3.Distance(  pathEnemyInfo.miniPath[0].transform.position, pathEnemyInfo.miniPath[1].transform.position);	
			pathEnemyInfo.step = 0f;
		}		
	}
}
