// Stand-in for the engine's rendering objects: they only hold the values the scripts set (nothing
// is drawn, no particles are made). Camera turns screen points into rays for an orthographic view.
using System;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material own;

		// As in the engine, the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (own == null && sharedMaterial != null)
				{
					own = (Material)Instantiate(sharedMaterial);
					sharedMaterial = own;
				}
				return own;
			}
			set { own = sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0], uvs2 = new Vector2[0];
		int[] tris = new int[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])uvs2.Clone(); } set { uvs2 = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }

		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Emit(int count) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The ray starts on the camera plane under the screen point and looks along the camera's forward.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
			return new Ray(transform.position + transform.rotation * new Vector3(x, y, 0f), transform.forward);
		}
	}

	public class TextAsset : Object
	{
		// The text is not kept: nothing reads it.
		public TextAsset(string text) { }
	}

	public static class GUI
	{
		// Immediate-mode label: there is no screen to draw it on.
		public static void Label(Rect position, string text) { }
	}
}
