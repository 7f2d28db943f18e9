/*
 * Fades and then destroys an explosion effect: Init gathers the child renderers' materials, and
 * every frame AnimationExplode waits timeStartAlpha seconds, fades their tint over timeTotalAlpha,
 * and once the legacy animation stops destroys the object half a second later. With blink set, two
 * coroutines toggle every mesh renderer off and on in turn.
 */
using UnityEngine;
using System.Collections;

public class ExplodeAnimation : MonoBehaviour {
	public float timeStartAlpha;
	protected float currentTimeStartAlpha;
	
	
	public float timeTotalAlpha;
	protected float currentTimeTotalAlpha;	
	
	private bool applyAlpha = false;
	private Material[] materials;
	private Color thisColor;
	public bool blink = false;
	private MeshRenderer[] renderers;
	
	
	
	protected float initRadius = 7;



	public ParticleSystem particle;

	void Awake(){
				useGUILayout=false;
	}

    private void Start() {
		this.Init();
		if(blink){
		renderers=this.transform.GetComponentsInChildren<MeshRenderer>();
		StartCoroutine(this.DesactiveMesh(0f));
		}
    }
	
	
	private IEnumerator DesactiveMesh(float f){
	for(int i=0;i<renderers.Length;i++){
	renderers[i].enabled=false;
	}
	yield return new WaitForSeconds(f);
	StartCoroutine(this.ActiveMesh(0));
	}
	
	private IEnumerator ActiveMesh(float f){
	for(int i=0;i<renderers.Length;i++){
	renderers[i].enabled=true;
	}
	yield return new WaitForSeconds(f);
	StartCoroutine(this.DesactiveMesh(0));
	}
	
    public virtual void Init() {
			int indice = 0;
			// Slots stay null for children without a material, which the fade loop skips;
			// materials[0] needs at least one child.
			materials = new Material[transform.childCount];
		foreach (Transform child in transform) {
			if(child.renderer.material!=null){
			materials[indice]=child.renderer.material;
			indice++;
			}
		}
		thisColor = materials[0].GetColor("_TintColor");
    }
	
	public void SetRadius(float f){		
		// Scale is relative to radius 7: SetRadius(14) doubles the current scale.
		float scaleFactor = f/7f;
		this.transform.localScale = this.transform.localScale*scaleFactor;				
	}
	
  public virtual void AnimationExplode() {
		currentTimeStartAlpha += Time.deltaTime;
		if(currentTimeStartAlpha > timeStartAlpha){
			applyAlpha = true;
		}
		
		if(applyAlpha){
			currentTimeTotalAlpha += Time.deltaTime;
			if(currentTimeTotalAlpha<timeTotalAlpha){
			// The factor falls from 1 to 0 as cos(π/2·t/T); halfway, t/T = 0.5 gives about 0.707
			// of the base tint.
			float other  = (Mathf.Abs(Mathf.Cos((Mathf.PI/2)*(currentTimeTotalAlpha/timeTotalAlpha))));
			Color thisProportionalColor = other*thisColor;
			for(int i=0;i<materials.Length;i++){
				if(materials[i]!=null)
				materials[i].SetColor("_TintColor",thisProportionalColor);
			}
			}
		}
		
		if(!animation.isPlaying){			
				StartCoroutine(this.DestroyThis());
			}
  }								

	public IEnumerator DestroyThis(){
	yield return new WaitForSeconds(0.5f);
	Destroy(this.gameObject);
	}

	// Update is called once per frame
	void Update () {
		AnimationExplode();
	}
}
