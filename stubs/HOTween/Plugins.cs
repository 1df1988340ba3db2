// Stand-ins for HOTween's plugins: how one property moves from its start to its end value.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public abstract class ABSTweenPlugin
	{
		internal string name;
		protected object start, end;
		protected readonly bool isRelative;

		protected ABSTweenPlugin(object end, bool isRelative) { this.end = end; this.isRelative = isRelative; }

		internal ABSTweenPlugin Named(string n) { name = n; return this; }
		internal ABSTweenPlugin Copy() { return (ABSTweenPlugin)MemberwiseClone(); }

		MemberInfo Member(object target) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			return (MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
		}

		protected object Get(object target) {
			MemberInfo m = Member(target);
			return m is PropertyInfo p ? p.GetValue(target) : m is FieldInfo f ? f.GetValue(target) : null;
		}

		void Put(object target, object value) {
			MemberInfo m = Member(target);
			if (m is PropertyInfo p) p.SetValue(target, value);
			else if (m is FieldInfo f) f.SetValue(target, value);
		}

		/// <summary>Takes the start value; a From tween swaps start and end.</summary>
		internal void Prepare(object target, bool isFrom) {
			if (Member(target) == null) {
				Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property " + name);
				return;
			}
			start = Get(target);
			if (isRelative) end = Add(start, end);
			if (isFrom) { object s = start; start = end; end = s; }
		}

		internal void Set(object target, float f) {
			if (start != null) Put(target, Value(f));
		}

		protected abstract object Value(float f);
		protected virtual object Add(object a, object b) { return b; }

		protected static object Lerp(object a, object b, float f) {
			if (a is float fa) return fa + (Convert.ToSingle(b) - fa) * f;
			if (a is int ia) return (int)Math.Round(ia + (Convert.ToSingle(b) - ia) * f);
			if (a is Vector3 va) return Vector3.LerpUnclamped(va, (Vector3)b, f);
			if (a is Vector2 v2) return (Vector2)Vector3.LerpUnclamped(v2, (Vector2)b, f);
			if (a is Color ca) { Color cb = (Color)b; return new Color(ca.r + (cb.r - ca.r) * f, ca.g + (cb.g - ca.g) * f, ca.b + (cb.b - ca.b) * f, ca.a + (cb.a - ca.a) * f); }
			if (a is Quaternion qa) return Quaternion.Lerp(qa, (Quaternion)b, f);
			return f >= 1 ? b : a;
		}
	}

	/// <summary>A plain value: float, Vector3, Color or Quaternion.</summary>
	public class PlugValue : ABSTweenPlugin
	{
		public PlugValue(object end) : base(end, false) { }
		protected override object Value(float f) { return f >= 1 ? end : Lerp(start, end, f); }
	}

	public class PlugVector3X : ABSTweenPlugin
	{
		/// <summary>
		/// The ease argument is dropped in this stub, while in HOTween a plugin's own ease type
		/// overrides the tween's ease for that property.
		/// </summary>
		public PlugVector3X(float endX, EaseType ease, bool isRelative) : base(endX, isRelative) { }
		public PlugVector3X(float endX, EaseType ease) : this(endX, ease, false) { }
		protected override object Add(object a, object b) { return ((Vector3)a).x + (float)b; }
		protected override object Value(float f) { Vector3 v = (Vector3)start; v.x = (float)Lerp(((Vector3)start).x, end, f); return v; }
	}

	public class PlugVector3Y : ABSTweenPlugin
	{
		/// <summary>
		/// The ease argument is dropped in this stub, unlike HOTween, where the plugin's ease type
		/// overrides the tween's ease.
		/// </summary>
		public PlugVector3Y(float endY, EaseType ease, bool isRelative) : base(endY, isRelative) { }
		public PlugVector3Y(float endY, EaseType ease) : this(endY, ease, false) { }
		protected override object Add(object a, object b) { return ((Vector3)a).y + (float)b; }
		protected override object Value(float f) { Vector3 v = (Vector3)start; v.y = (float)Lerp(((Vector3)start).y, end, f); return v; }
	}

	/// <summary>Moves through the points in order, at an even pace (a curved path is taken as straight lines).</summary>
	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] path;
		public PlugVector3Path(Vector3[] path, PathType type) : base(path[path.Length - 1], false) { this.path = path; }

		protected override object Value(float f) {
			if (path.Length == 1) return path[0];
			float at = f * (path.Length - 1);
			int i = Math.Min((int)at, path.Length - 2);
			return Vector3.LerpUnclamped(path[i], path[i + 1], at - i);
		}
	}

	/// <summary>Turns by euler angles; with Beyond360 a turn of more than half a circle goes the long way round.</summary>
	public class PlugQuaternion : ABSTweenPlugin
	{
		bool beyond360;
		/// <summary>
		/// The ease argument is dropped in this stub; in HOTween it sets the easing for this
		/// rotation alone.
		/// </summary>
		public PlugQuaternion(Vector3 endEuler, EaseType ease, bool isRelative) : base(endEuler, isRelative) { }
		public PlugQuaternion Beyond360() { beyond360 = true; return this; }

		protected override object Add(object a, object b) { return ((Quaternion)a).eulerAngles + (Vector3)b; }

		protected override object Value(float f) {
			Vector3 from = ((Quaternion)start).eulerAngles, to = (Vector3)end;
			if (!beyond360) return Quaternion.Lerp((Quaternion)start, Quaternion.Euler(to), f);
			return Quaternion.Euler(Vector3.LerpUnclamped(from, to, f));
		}
	}
}
