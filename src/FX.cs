/*
 * Base effect with empty Play and Desactive hooks that subclasses override.
 */
using UnityEngine;

public class FX : MonoBehaviour {

	void Awake(){
		useGUILayout = false;
	}

	public virtual void Play(){

	}

	public virtual void Desactive () {
		
	}

}
