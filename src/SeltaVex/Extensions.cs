using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace SeltaVex
{
	/// <summary>Small moves and fades of objects, as HOTween tweens.</summary>
	public static class Extensions {
		public static void SetLocalPositionY(this Transform t, float y) {
			Vector3 p = t.localPosition;
			p.y = y;
			t.localPosition = p;
		}

		/// <summary>Jumps up by height a tenth of a unit and falls back, loops times.</summary>
		public static Tweener Bounce(this GameObject go, int loops = 1, float height = 1, float duration = 0.5f, TweenDelegate onComplete = null) {
			return HOTween.To(go.transform, duration / 2, new TweenParms()
				.Prop("localPosition", new PlugVector3Y(height * 0.1f, EaseType.EaseOutQuad, true))
				.Loops(loops * 2, LoopType.Yoyo).OnComplete(onComplete));
		}

		/// <summary>Grows the object from nothing to its size.</summary>
		public static Tweener Popup(this GameObject go, float duration) {
			return HOTween.To(go.transform, duration, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}

		/// <summary>Grows the object from nothing while its sprites fade in.</summary>
		public static Sequence PopupFadeIn(this GameObject go, float duration) {
			Sequence seq = FadeInRecursively(go, 0, duration);
			seq.Insert(0, HOTween.From(go.transform, duration, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack)));
			return seq;
		}

		/// <summary>After the delay, fades in every sprite and text under the object.</summary>
		public static Sequence FadeInRecursively(this GameObject go, float delay, float duration) {
			Sequence seq = new Sequence();
			foreach (tk2dBaseSprite s in go.GetComponentsInChildren<tk2dBaseSprite>())
				seq.Insert(delay, HOTween.From(s, duration, "color", Faded(s.color, 0)));
			foreach (tk2dTextMesh t in go.GetComponentsInChildren<tk2dTextMesh>())
				seq.Insert(delay, HOTween.From(t, duration, "color", Faded(t.color, 0)));
			seq.Play();
			return seq;
		}

		public static Sequence FadeIn(this GameObject go, float duration, float alpha, TweenDelegate onComplete = null) {
			go.SetActive(true);
			return Fade(go, duration, alpha, onComplete);
		}

		/// <summary>Fades the object out; with deactivate, hides it at the end.</summary>
		public static Sequence FadeOut(this GameObject go, float duration, bool deactivate, TweenDelegate onComplete) {
			return Fade(go, duration, 0, () => {
				if (deactivate) go.SetActive(false);
				if (onComplete != null) onComplete();
			});
		}

		/// <summary>Fades the object out and in again, until the tween is killed.</summary>
		public static Tweener Blink(this GameObject go, float duration) {
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			object target = text != null ? (object)text : go.GetComponent<tk2dBaseSprite>();
			return HOTween.To(target, duration, new TweenParms().Prop("color", Faded(Color.white, 0)).Loops(-1, LoopType.Yoyo));
		}

		static Sequence Fade(GameObject go, float duration, float alpha, TweenDelegate onComplete) {
			Sequence seq = new Sequence(new SequenceParms().OnComplete(onComplete));
			foreach (tk2dBaseSprite s in go.GetComponentsInChildren<tk2dBaseSprite>())
				seq.Insert(0, HOTween.To(s, duration, "color", Faded(s.color, alpha)));
			foreach (tk2dTextMesh t in go.GetComponentsInChildren<tk2dTextMesh>())
				seq.Insert(0, HOTween.To(t, duration, "color", Faded(t.color, alpha)));
			seq.Play();
			return seq;
		}

		static Color Faded(Color c, float alpha) {
			c.a = alpha;
			return c;
		}
	}
}
