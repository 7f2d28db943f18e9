using UnityEngine;

public class ShoppingArmPoints : MonoBehaviour {

	void Awake () {
		useGUILayout = false;
	}
	
	/***
	 * 
	 * COLOCACIÓN DE LAS WAYPOINTS DE MOVIMIENTO DE LA MANO DE VAL O DEL NPC EN LA TIENDA
	 * 
	 */
	public Transform[] armTransform;
	
	/// <summary>
	/// armTransform holds two transforms per shop: the start at shop*2 and the end at shop*2+1.
	/// Shop 2 uses indices 4 and 5.
	/// </summary>
	public Transform GetArmsStartTransform(int shop)
	{
		return armTransform[shop*2];
	}
	
	public Transform GetArmsEndTransform(int shop)
	{
		return armTransform[shop*2+1];
	}
	
	public float Distance(int shop) {
		
		// Norm vector subtraction
		Vector3 vectorResult = armTransform[shop*2].position - armTransform[shop*2+1].position;
		
		return vectorResult.magnitude;
	}
}
