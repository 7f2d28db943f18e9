/*
 * Scrolls the UV coordinates of two child meshes every frame and pulses the child floor's tint,
 * which gives a flowing texture and a fading glow. Start caches the meshes and the floor
 * material's starting tint, and Update then scales that tint.
 */
using UnityEngine;

public class BaseElementAnimation : MonoBehaviour {

	private Mesh cylinder;
	private Mesh floor;
	private Material floorMaterial;
	private Color floorMaxColor;

	public float speedCylinder=0.1f;
	public float speedColor=0.1f;


	void Awake()
	{
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {
	
		cylinder = transform.FindChild ("Cilindro").GetComponent<MeshFilter>().mesh;
		floor = transform.FindChild ("Suelo").GetComponent<MeshFilter>().mesh;
		floorMaterial = transform.FindChild ("Suelo").renderer.material;
		floorMaxColor = floorMaterial.GetColor("_TintColor");
	}
	
	// Update is called once per frame
	void Update () {
		float offset = Time.deltaTime * speedCylinder;
		Vector2[] uv = cylinder.uv;
		
		for (var i = 0; i < uv.Length; i++)
		{
			uv[i].x -= offset;
			uv[i].y -= offset;
		}
		
		cylinder.uv = uv;


		uv = floor.uv;
		
		for (var i = 0; i < uv.Length; i++)
		{
			uv[i].y += offset;
		}
		
		floor.uv = uv;
		
		
		// The cosine term swings between -0.5 and 0.5, so its absolute value plus 0.5 keeps the
		// factor between 0.5 and 1; with speedColor 0.1, one full pulse takes 10 seconds.
		float alphaComponent = Mathf.Abs(Mathf.Cos(Mathf.PI*Time.time*speedColor)*0.5f)+0.5f;
		Color newColor = alphaComponent * floorMaxColor;
		floorMaterial.SetColor("_TintColor",newColor);

	}
	//EOF UPDATE
}
