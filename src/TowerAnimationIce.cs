/*
 * Animates the ice tower's snowstorm: three child meshes spin while their _TintColor fades in and
 * out over one effect period, and then the object deactivates itself. Active starts a period of a
 * given length and Desactive ends it. Start hides the object and records the full tint from the
 * Suelo1 material.
 */
using UnityEngine;

public class TowerAnimationIce : MonoBehaviour {

	public float speed = 1f;

	private bool iceTowerActive;
	private float timeEffect = 3f;
	private float currentTimeEffect;
	
	private Transform suelo;
	private Transform nieve;
	private Transform viento;
	
	private Material effectMaterialSuelo;
	private Material effectMaterialNieve;
	private Material effectMaterialViento;
	
	private Color effectMaxColor;

	void Awake() {
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {
		this.gameObject.SetActive(false);
		suelo = transform.FindChild("Suelo1");
		nieve = transform.FindChild("Nieve1");
		viento = transform.FindChild("Viento1");
		effectMaterialSuelo = suelo.renderer.material;
		effectMaterialNieve = nieve.renderer.material;
		effectMaterialViento = viento.renderer.material;
		// The starting tint of Suelo1 is the peak for all three materials, which then start with
		// their tint scaled to zero.
		effectMaxColor = effectMaterialSuelo.GetColor("_TintColor");
		effectMaterialNieve.SetColor("_TintColor", effectMaxColor * 0);
		effectMaterialSuelo.SetColor("_TintColor", effectMaxColor * 0);
		effectMaterialViento.SetColor("_TintColor", effectMaxColor * 0);
	}
	
	// Update is called once per frame
	void Update () {
		if (iceTowerActive) {
			currentTimeEffect += Time.deltaTime;
			// With speed 1 the ground and snow each turn one revolution per second in opposite
			// directions, and the wind turns 720 degrees per second.
			Vector3 angle = new Vector3(0, Time.time * 360 * speed % 360, 0);
			suelo.eulerAngles = angle;
			angle = new Vector3(0, -(Time.time * 360 * speed % 360), 0);
			nieve.eulerAngles = angle;
			angle = new Vector3(0, -(Time.time * 720 * speed % 720), 0);
			viento.eulerAngles = angle;
			
			// Rises from 0 to 1 and back over timeEffect: with timeEffect 3, mod is 0 at 0 s, 1 at
			// 1.5 s and 0 again at 3 s.
			float mod = Mathf.Abs (Mathf.Sin (Mathf.PI * (currentTimeEffect / timeEffect)));
			
			Color effectColor = mod * effectMaxColor;
			
			effectMaterialNieve.SetColor("_TintColor", effectColor);
			effectMaterialSuelo.SetColor("_TintColor", effectColor);
			effectMaterialViento.SetColor("_TintColor", effectColor);
			
			if(currentTimeEffect >= timeEffect) {
				Desactive();
			}
		}
	}
	
	public bool IsActive() {
		return iceTowerActive;
	}
	
	public void Desactive() {
		iceTowerActive = false;
		this.gameObject.SetActive(iceTowerActive);
	}
	
	public void Active(float t) {
		iceTowerActive = true;
		timeEffect = t;
		this.gameObject.SetActive(iceTowerActive);
		currentTimeEffect = 0;
	}
}
