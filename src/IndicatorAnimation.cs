/*
 * Flickers an indicator mesh by swapping its four UVs between two fixed layouts every speed
 * seconds. Start fills the table, applies layout 0 and starts ChangeUV. ChangeUV toggles indexUV
 * between 0 and 1, writes that layout, waits, then starts itself again; Reset also starts
 * ChangeUV.
 */
using UnityEngine;
using System.Collections;

public class IndicatorAnimation : MonoBehaviour
{	
	private 	Mesh 	indicatorMesh;
	private 	int 	indexUV;
	/// <summary>
	/// One row per layout and one column per vertex; the mesh needs exactly four vertices, since
	/// Unity's Mesh.uv must match the vertex count.
	/// </summary>
	private 	Vector2[,] uvs = new Vector2[2,4];
	
	public		float	speed 			= 0.025f;
	
	void Awake()
	{
		useGUILayout = false;
	}
	// Use this for initialization
	public void Start () 
	{
		indicatorMesh = GetComponent<MeshFilter>().mesh;
		
		uvs[0,0] = new Vector2(0, 0);
		uvs[0,1] = new Vector2(1, 1);
		uvs[0,2] = new Vector2(0, 1);
		uvs[0,3] = new Vector2(1, 0);
		
		uvs[1,0] = new Vector2(0, 1);
		uvs[1,1] = new Vector2(1, 0);
		uvs[1,2] = new Vector2(1, 1);
		uvs[1,3] = new Vector2(0, 0);
		indexUV = 0;
		
		Vector2[] meshUV = new Vector2[4];
		
		for (int i=0;i<4;i++)
			meshUV[i] = uvs[indexUV,i];
		
		indicatorMesh.uv = meshUV;
		StartCoroutine(ChangeUV());
	}
	public void Reset()
	{
		StartCoroutine(ChangeUV());
	}
	IEnumerator ChangeUV()
	{
		indexUV = (indexUV+1)%2; 
		
		Vector2[] meshUV = new Vector2[4];
		
		for (int i=0;i<4;i++)
			meshUV[i] = uvs[indexUV,i];
		
		indicatorMesh.uv = meshUV;
		
		yield return new WaitForSeconds(speed);
		
		StartCoroutine(ChangeUV());
	}
}
