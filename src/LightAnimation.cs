/*
 * Fades the renderer's shared material tint from black up to maxColor over timeColor seconds once
 * Play is called. Play also starts the particle effect, and Reset puts the tint back to black.
 */
using UnityEngine;

public class LightAnimation : MonoBehaviour {
	
	public Color maxColor;	
	public ParticleSystem fx;
	
	public float timeColor = 1;
	
	private bool flagAnimation;
	private Material mat;
	private float currentTime;
	
	private void Awake () 
	{  
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start () 
	{
		mat = renderer.sharedMaterial;
		mat.SetColor("_TintColor", Color.black);
	}
	
	void Update () 
	{
		if(flagAnimation)
		{
			currentTime += Time.deltaTime;
			// Example: with timeColor 2 and 0.5 s elapsed, t is 0.25, so the tint is a quarter of
			// maxColor.
			float t = Mathf.Clamp01( currentTime / timeColor );
			Color tempMatColor = maxColor * t;
			mat.SetColor("_TintColor", tempMatColor);
			
			// The last frame ends exactly at maxColor because t is clamped.
			if(t >= 1)
				flagAnimation = false;
		}
	}
	
	public void Play()
	{
		flagAnimation = true;	
		currentTime = 0f;
		fx.Play();
	}
	
	public void Reset()
	{
		mat.SetColor("_TintColor", Color.black);
	}
}
