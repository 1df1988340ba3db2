// Stand-in for HOTween (Holoville.HOTween): tweens move the named field or property of their
// target (float, Vector3, Color, Quaternion) by reflection over the engine's frame time, end on
// their final value, call their callbacks and stop when killed. Sequences play their tweens and
// callbacks on one time line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	/// <summary>What a tween and a sequence share: timing, loops, ids and callbacks.</summary>
	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal string id;
		internal int intId = -1;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate onStart, onComplete;
		internal float elapsed;
		internal bool started, killed, inSequence, paused;

		public bool isComplete { get; internal set; }
		internal abstract float duration { get; }

		/// <summary>Puts the component at time t of one run.</summary>
		internal abstract void Goto(float t);
		internal virtual bool Targets(object target) { return false; }

		/// <summary>Moves on by dt; false once it has ended.</summary>
		internal bool Advance(float dt) {
			if (killed || isComplete) return false;
			if (paused) return true;
			elapsed += dt;
			if (!started) { started = true; if (onStart != null) onStart(); }
			if (loops >= 0 && elapsed >= duration * Math.Max(loops, 1)) { Complete(); return false; }
			float d = Math.Max(duration, 1e-5f), run = (float)Math.Floor(elapsed / d);
			float t = elapsed - run * d;
			Goto(loopType == LoopType.Yoyo && run % 2 == 1 ? d - t : t);
			return true;
		}

		public void Play() { paused = false; }

		public void Complete() {
			if (killed || isComplete) return;
			if (!started) { started = true; if (onStart != null) onStart(); }
			bool backAtStart = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
			Goto(backAtStart ? 0 : duration);
			isComplete = true;
			if (onComplete != null) onComplete();
		}

		public void Kill() { killed = true; }

		/// <summary>For a coroutine to wait on until the tween ends or is killed.</summary>
		public CustomYieldInstruction WaitForCompletion() { return new Waiting(this); }

		class Waiting : CustomYieldInstruction
		{
			readonly ABSTweenComponent tween;
			public Waiting(ABSTweenComponent tween) { this.tween = tween; }
			public override bool keepWaiting { get { return !tween.isComplete && !tween.killed; } }
		}
	}
}

namespace Holoville.HOTween
{
	using Holoville.HOTween.Core;

	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInOutCubic, EaseOutQuart, EaseInExpo, EaseOutExpo, EaseOutBack, EaseOutBounce, EaseOutElastic }
	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear, Curved }

	public delegate void TweenDelegate();

	public interface IHOTweenComponent { }

	public class Tweener : ABSTweenComponent
	{
		internal object target;
		internal float time;
		internal bool isFrom;
		internal EaseType ease = EaseType.EaseOutQuad;
		internal List<Plugins.ABSTweenPlugin> props = new List<Plugins.ABSTweenPlugin>();
		bool prepared;

		internal override float duration { get { return time; } }
		internal override bool Targets(object t) { return ReferenceEquals(target, t); }

		internal override void Goto(float t) {
			if (target is UnityEngine.Object o && o == null) { killed = true; return; }
			if (!prepared) {
				prepared = true;
				foreach (var p in props) p.Prepare(target, isFrom);
			}
			float f = Ease.Apply(ease, duration <= 0 ? 1 : Mathf.Clamp01(t / duration));
			foreach (var p in props) p.Set(target, f);
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<Tuple<float, ABSTweenComponent, TweenCallback>> items = new List<Tuple<float, ABSTweenComponent, TweenCallback>>();
		float end;
		float last = -1;

		public Sequence() : this(new SequenceParms()) { }
		public Sequence(SequenceParms p) {
			id = p.id; intId = p.intId; onComplete = p.onComplete;
			paused = true;
			HOTween.Add(this);
		}

		internal override float duration { get { return end; } }

		public float Insert(float at, IHOTweenComponent tween) {
			ABSTweenComponent c = (ABSTweenComponent)tween;
			c.inSequence = true;
			items.Add(Tuple.Create(at, c, (TweenCallback)null));
			end = Math.Max(end, at + c.duration);
			return end;
		}

		public float Append(IHOTweenComponent tween) { return Insert(end, tween); }

		public void InsertCallback(float at, TweenCallback callback) {
			items.Add(Tuple.Create(at, (ABSTweenComponent)null, callback));
			end = Math.Max(end, at);
		}

		internal override bool Targets(object t) { return items.Any(i => i.Item2 != null && i.Item2.Targets(t)); }

		internal override void Goto(float t) {
			float before = last;
			last = t;
			foreach (var i in items.OrderBy(i => i.Item1)) {
				if (i.Item3 != null) {
					if (t >= i.Item1 && before < i.Item1) i.Item3();
				} else if (t >= i.Item1 && !i.Item2.killed) {
					i.Item2.Goto(Math.Min(t - i.Item1, i.Item2.duration));
				}
			}
		}
	}

	public delegate void TweenCallback();

	public class TweenParms
	{
		internal List<Plugins.ABSTweenPlugin> props = new List<Plugins.ABSTweenPlugin>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal string id;
		internal int intId = -1, loops = 1;
		internal LoopType loopType;
		internal TweenDelegate onStart, onComplete;

		public TweenParms Prop(string name, object value) {
			props.Add(value is Plugins.ABSTweenPlugin p ? p.Named(name) : new Plugins.PlugValue(value).Named(name));
			return this;
		}
		public TweenParms Ease(EaseType e) { ease = e; return this; }
		/// <summary>
		/// The amplitude and period are ignored in this stub, unlike HOTween, where they set the
		/// overshoot or amplitude and the period of the ease; here the ease type alone is kept, so
		/// an elastic or back ease plays with the fixed constants in Ease.Apply.
		/// </summary>
		public TweenParms Ease(EaseType e, float amplitude, float period) { ease = e; return this; }
		public TweenParms Id(string value) { id = value; return this; }
		public TweenParms IntId(int value) { intId = value; return this; }
		public TweenParms Loops(int value) { loops = value; return this; }
		public TweenParms Loops(int value, LoopType type) { loops = value; loopType = type; return this; }
		public TweenParms OnStart(TweenDelegate cb) { onStart = cb; return this; }
		public TweenParms OnComplete(TweenDelegate cb) { onComplete = cb; return this; }
	}

	public class SequenceParms
	{
		internal string id;
		internal int intId = -1;
		internal TweenDelegate onComplete;
		public SequenceParms Id(string value) { id = value; return this; }
		public SequenceParms IntId(int value) { intId = value; return this; }
		public SequenceParms OnComplete(TweenDelegate cb) { onComplete = cb; return this; }
	}

	public static class HOTween
	{
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static readonly List<Tuple<float, ABSTweenComponent>> delayed = new List<Tuple<float, ABSTweenComponent>>();
		static GameObject updater;

		class Updater : MonoBehaviour
		{
			void Update() { HOTween.Update(Time.deltaTime); }
		}

		internal static void Add(ABSTweenComponent t) {
			if (updater == null) { updater = new GameObject("HOTween"); updater.AddComponent<Updater>(); }
			tweens.Add(t);
		}

		static void Update(float dt) {
			foreach (ABSTweenComponent t in tweens.ToList()) {
				try {
					if (t.inSequence || !t.Advance(dt)) tweens.Remove(t);
				} catch (Exception e) {
					Debug.LogError(e);
					tweens.Remove(t);
				}
			}
		}

		public static Tweener To(object target, float duration, TweenParms p) { return Make(target, duration, p, false); }
		public static Tweener From(object target, float duration, TweenParms p) { return Make(target, duration, p, true); }
		public static Tweener To(object target, float duration, string prop, object value) { return To(target, duration, new TweenParms().Prop(prop, value)); }
		public static Tweener From(object target, float duration, string prop, object value) { return From(target, duration, new TweenParms().Prop(prop, value)); }

		static Tweener Make(object target, float duration, TweenParms p, bool isFrom) {
			Tweener t = new Tweener {
				target = target, time = duration, isFrom = isFrom, ease = p.ease, props = p.props.Select(x => x.Copy()).ToList(),
				id = p.id, intId = p.intId, loops = p.loops, loopType = p.loopType, onStart = p.onStart, onComplete = p.onComplete,
			};
			Add(t);
			if (isFrom) t.Goto(0);
			return t;
		}

		static IEnumerable<ABSTweenComponent> Where(Func<ABSTweenComponent, bool> which) { return tweens.Where(t => !t.killed && which(t)).ToList(); }

		public static int Kill(object target) { return Each(Where(t => t.Targets(target)), t => t.Kill()); }
		public static int Kill(string id) { return Each(Where(t => t.id == id), t => t.Kill()); }
		public static int Kill(int intId) { return Each(Where(t => t.intId == intId), t => t.Kill()); }
		public static int Kill(Tweener tween) { return Each(Where(t => t == tween), t => t.Kill()); }
		public static int Complete(string id) { return Each(Where(t => t.id == id), t => t.Complete()); }
		public static int Complete(int intId) { return Each(Where(t => t.intId == intId), t => t.Complete()); }

		static int Each(IEnumerable<ABSTweenComponent> list, Action<ABSTweenComponent> act) {
			int n = 0;
			foreach (ABSTweenComponent t in list) { act(t); n++; }
			return n;
		}
	}

	static class Ease
	{
		public static float Apply(EaseType e, float t) {
			switch (e) {
			case EaseType.Linear: return t;
			case EaseType.EaseInQuad: return t * t;
			case EaseType.EaseOutQuad: return t * (2 - t);
			case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			case EaseType.EaseInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
			case EaseType.EaseOutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
			case EaseType.EaseInExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			case EaseType.EaseOutBack: { float s = 1.70158f, u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
			case EaseType.EaseOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			case EaseType.EaseOutElastic: return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
			}
			return t;
		}
	}
}
