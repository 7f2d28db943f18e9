// A plain stand-in for the Unity engine: a camera that renders nothing but projects between the
// screen and the world (perspective or orthographic) over the whole screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	public sealed class Camera : Behaviour
	{
		internal float fov = 60f;
		internal float near = 0.3f;
		internal float far = 1000f;
		internal float size = 5f;
		internal bool ortho;
		internal CameraClearFlags clear = CameraClearFlags.Skybox;
		internal int mask = -1;

		public CameraClearFlags clearFlags { set { clear = value; } }

		public bool orthographic { set { ortho = value; } }

		public float depth { get; set; }

		public float farClipPlane { set { far = value; } }

		public float fieldOfView { set { fov = value; } }

		public float nearClipPlane {
			get { return near; }
			set { near = value; }
		}

		public float orthographicSize { set { size = value; } }

		public int cullingMask { set { mask = value; } }

		/// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in allCameras) {
					if (c.gameObject.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras {
			get {
				List<Camera> found = new List<Camera> ();
				foreach (Object o in FindObjectsOfType (typeof(Camera))) {
					if (((Camera)o).enabled) {
						found.Add ((Camera)o);
					}
				}
				return found.ToArray ();
			}
		}

		private float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		// Half the height of the view at distance z in front of the camera.
		private float HalfHeight (float z)
		{
			return ortho ? size : z * (float)Math.Tan (fov * Math.PI / 360.0);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 v = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float h = HalfHeight (v.z);
			if (h == 0f) {
				return new Vector3 (Screen.width / 2f, Screen.height / 2f, v.z);
			}
			return new Vector3 ((v.x / (h * aspect) + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
		}

		/// <summary>The world point at the screen position, position.z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float h = HalfHeight (position.z);
			float nx = Screen.width == 0 ? 0f : position.x / Screen.width * 2f - 1f;
			float ny = Screen.height == 0 ? 0f : position.y / Screen.height * 2f - 1f;
			Vector3 v = new Vector3 (nx * h * aspect, ny * h, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 start = ScreenToWorldPoint (new Vector3 (position.x, position.y, near));
			Vector3 dir = ortho ? transform.forward : start - transform.position;
			return new Ray (start, dir.normalized);
		}

		/// <summary>Takes the other camera's settings, place and layer.</summary>
		public void CopyFrom (Camera other)
		{
			fov = other.fov;
			near = other.near;
			far = other.far;
			size = other.size;
			ortho = other.ortho;
			clear = other.clear;
			mask = other.mask;
			depth = other.depth;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}
	}
}
