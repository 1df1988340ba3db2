// Stand-ins for UnityEngine's camera, 2D physics and the components that only draw: a camera
// maps screen and world for an orthographic view, colliders answer point tests by their world
// shape, renderers keep what they are given (nothing is drawn).
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	/// <summary>An orthographic camera looking along +z, its view centred on its position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get { return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 local = new Vector3((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, (local.y / (2 * orthographicSize) + 0.5f) * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward); }
	}

	public class Collider : Behaviour { }

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal abstract bool Contains(Vector2 world);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override bool Contains(Vector2 world) {
			Vector3 s = transform.lossyScale;
			return Vector2.Distance(world, transform.TransformPoint(offset)) <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override bool Contains(Vector2 world) {
			Vector3 local = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
			return Mathf.Abs(local.x - offset.x) <= size.x / 2 && Mathf.Abs(local.y - offset.y) <= size.y / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector2 point { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// The active 2D collider under the origin, the nearest to the camera first (a camera looking
		/// straight at the board gives a ray with no 2D direction, so this is a point test).
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			Collider2D hit = Engine.objects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Collider2D>())
				.Where(c => c.enabled && c.Contains(origin))
				.OrderBy(c => c.transform.position.z).FirstOrDefault();
			return new RaycastHit2D { collider = hit, point = origin };
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		/// <summary>A unit square around the object, scaled as the object is.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
		public Color[] colors;
		public Bounds bounds { get; private set; }

		public void RecalculateBounds() {
			if (vertices == null || vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Normals only light a mesh; nothing is lit here.</summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>Keeps the state it was told to play.</summary>
	public class Animator : Behaviour
	{
		public string state { get; private set; }
		public void Play(string stateName) { state = stateName; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
