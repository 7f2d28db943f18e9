/*
 * Effect whose Play ejects the linked EjectParts pieces, passing false.
 */
using UnityEngine;

public class SkullExplosion : FX {

	public EjectParts ejectParts;
	
	void Awake(){
		useGUILayout = false;
	}

	public override void Play () {
		ejectParts.EjectBroken(false);
	}

}
