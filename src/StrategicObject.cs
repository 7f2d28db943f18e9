/*
 * While emerge is set, eases a placed object toward finishPos each frame, then stops; a barricade
 * also passes that final position to its BarricadeLogic.
 */
using UnityEngine;

public class StrategicObject : MonoBehaviour {

	private Vector3 finishPos = Vector3.zero;
	public bool emerge = true;

	public enum TYPE
	{
		BARRICADE=0,
		EXPLOSIVE=1,
		MUSHROOM=2,
		/// <summary>
		/// SANDWICH has the same value as BARRICADE, so the barricade check in Update matches it
		/// too.
		/// </summary>
		SANDWICH=BARRICADE,
	}

	public TYPE type;
	public int createSoulsCost;
	public BaseElement baseElement; 

	void Awake()
	{
		useGUILayout = false;
	}
	
	public void SetFinishPos(Vector3 v){
		finishPos = v;
	}

	public int GetSoulCost(){
		return createSoulsCost;
	}

	public void SetBaseElement(BaseElement be){
		this.baseElement = be;
	}

	public void touched(){
		baseElement.touched ();
	}

	public void Update () {

		if(emerge){
			// Lerping by deltaTime*20 closes a fixed share of the remaining gap, a third per frame
			// at 60 fps. The object therefore slows as it nears the target, and the 0.1 cutoff
			// ends the move.
			transform.position = Vector3.Lerp (transform.position, finishPos, Time.deltaTime * 20);
			if(Vector3.Distance(transform.position, finishPos) < 0.1f){
				if(type == TYPE.BARRICADE)
					GetComponent<BarricadeLogic>().SetInitPos(finishPos);
				emerge = false;
			}
		}
	}
	
}
