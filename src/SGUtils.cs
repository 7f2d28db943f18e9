/*
 * Instantiates SGObject prefabs, builds single-quad meshes and orders GUI render queues.
 * CreateSGObject clones a prefab, returns its T component and applies only the name, position and
 * size arguments that are non-null. SimpleMeshPlane fills a new or reused Mesh. UpdateRenderQueue
 * gives every GUI-layer renderer a queue based on its depth.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SGUtils {
	
	[System.Serializable]
	public class SGRect {
		public float x1;
		public float x2;
		public float y1;
		public float y2;
		
		/// <summary>
		/// The constructor takes both x bounds first, then both y bounds.
		/// </summary>
		public SGRect(float posX1, float posX2, float posY1, float posY2){
			this.x1 = posX1;
			this.x2 = posX2;
			this.y1 = posY1;
			this.y2 = posY2;
		}
	}
	
	public static T CreateSGObject<T>(string name, Object prefab) where T:SGObject{
		T res = ((GameObject)Object.Instantiate (prefab)).GetComponent<T> ();
		
		// A null name keeps the name Unity gives the clone.
		if (name != null) {
			res.name = name;
		}
			return res;
	}
	
	public static T CreateSGObject<T>(string name, string prefabPath) where T:SGObject{
		return CreateSGObject<T>(name, prefabPath, null, null, null, null);
	}
	
	public static T CreateSGObject<T>(string name, string prefabPath, float? x, float? y, float? width, float? height) where T:SGObject{
		T res = ((GameObject)Object.Instantiate (Resources.Load (prefabPath))).GetComponent<T> ();
		
		if (name != null) {
			res.name = name;
		}
		
		// Each null argument leaves the prefab's own value.
		if (x!=null) {
			res.guiPosition.x = (float)x;
		}
			
		if (y!=null) {
			res.guiPosition.y = (float)y;
		}
			
		if (width!=null) {
			res.guiSize.x = (float)width;
		}
			
		if (height!=null) {
			res.guiSize.y = (float)height;
		}
			
			
		return res;
	}
	
	//------------------------------
	
	public static Mesh SimpleMeshPlane(float width, float height) {
		return SimpleMeshPlane(width, height, null);
	}
	
	public static Mesh SimpleMeshPlane(float width, float height, Vector2[] uv) {
		return SimpleMeshPlane(width, height, uv, null);
	}
	
	/// <summary>
	/// The quad's top-left corner sits at the origin and it extends right and down, so width 2 and
	/// height 1 span (0,0) to (2,-1).
	/// </summary>
	public static Mesh SimpleMeshPlane(float width, float height, Vector2[] uv, Mesh mesh) {
		if (mesh == null) {
			mesh = new Mesh();
		}
		
		// Clearing first lets a reused mesh take new vertex and index arrays without its old
		// triangles referring to them.
		mesh.Clear();
		
		mesh.vertices = new Vector3[4] {
			new Vector3(0, 0, 0),
			new Vector3(width, 0, 0),
			new Vector3(0, -height, 0),
			new Vector3(width, -height, 0)
		};
		
		mesh.normals = new Vector3[4] {
			-Vector3.forward,
			-Vector3.forward,
			-Vector3.forward,
			-Vector3.forward
		};
		
		if (uv == null) {
			// The default UVs map the top-left vertex to the texture's top-left, (0,1).
			mesh.uv = new Vector2[4] {
				new Vector2(0, 1),
				new Vector2(1, 1),
				new Vector2(0, 0),
				new Vector2(1, 0)
			};
		} else {
			mesh.uv = uv;
		}
		
		// Two triangles, 0-1-2 and 1-3-2, cover the quad.
		mesh.triangles = new int[6] { 0, 1, 2, 1, 3, 2 };
		
		return mesh;
	}
	
	
	public static void UpdateRenderQueue(){
		int baseRenderQueue = 100000;
		Material[] materialArray;
		
		GameObject[] tmp = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		  
		List<GameObject> elements = new List<GameObject>();
  
		foreach ( GameObject obj in tmp ){
   			if ( obj.layer == LayerMask.NameToLayer ( "GUI" ) ){
    			elements.Add( obj );
   			}
  		}

		
		// Sorting by z descending gives higher-z objects lower queues: z values 5, 2 and 0 get
		// 100000, 100001 and 100002, so the z 0 object draws last.
		elements.Sort(delegate (GameObject x, GameObject y) {
			return y.transform.position.z.CompareTo(x.transform.position.z);
		});
		for (int i = 0; i < elements.Count; i++) {
			if(elements[i].renderer != null)
			{
				materialArray = elements[i].renderer.materials;
				for (int j = 0; j < materialArray.Length; j++) {
					materialArray[j].renderQueue = baseRenderQueue + i;
				}
			}
		}
	}
}
