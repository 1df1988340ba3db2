// Stand-in for UnityEngine.Object: a name, an id, and Unity's "destroyed equals null" rule.
namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID() { return id; }

		/// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj) { if ((object)obj != null) Engine.MarkForDestroy(obj); }
		public static void Destroy(Object obj, float t) { Destroy(obj); }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class SerializeField : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
	public class HideInInspector : System.Attribute { }

	/// <summary>Components added with this one, as Unity adds them.</summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : System.Attribute
	{
		public System.Type type;
		public RequireComponent(System.Type type) { this.type = type; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
