/*
 * Shows an ice block and, when an arrow enters its trigger, swaps it for ejected broken pieces.
 * ActiveFatality re-arms the block, and the explode flag lets Explode run only once per arming.
 */
using UnityEngine;

public class FatalityIce : MonoBehaviour {
	GameObject block;
	GameObject blockBroken;
	bool explode;
	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	}

	void Start () {
		// Both children must exist under this object, since ActiveFatality and Explode use them
		// after Start.
		block = transform.FindChild ("FatalityHielo").gameObject;
		blockBroken = transform.FindChild ("FatalityHieloTrozos").gameObject;
	}

	public void ActiveFatality(EnemyIAController e){
		this.explode = false;
		this.block.SetActive (true);
		gameObject.GetComponent<BoxCollider>().enabled = true;
	}

	public void Explode(){
		if (!this.explode) {
			this.blockBroken.GetComponent<EjectParts>().Init ();
			this.block.SetActive (false);
			this.blockBroken.GetComponent<EjectParts>().EjectBroken (false);
			this.explode = true;
		}
	}

	void OnTriggerEnter(Collider collider) {
		if (Utils.SafeCompare (collider.tag, "arrow")) {
			this.Explode ();
		}
	}
}
