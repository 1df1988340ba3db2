using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

/// <summary>How long the popup's opening animation runs.</summary>
public class PopupAnimation : MonoBehaviour {
	public float ShowDuration = 0.5f;
}

/// <summary>The tutorial's finger, moving along the guided path again and again.</summary>
public class FingerAnimation : MonoBehaviour {
	List<Vector3> path = new List<Vector3>();

	/// <summary>The positions to go through; none (null) when the step has no guided path.</summary>
	public void SetPath(List<Vector3> positions) { path = positions ?? new List<Vector3>(); }

	public void Show() {
		HOTween.Kill(transform);
		if (path.Count == 0) return;
		transform.localPosition = path[0];
		if (path.Count > 1)
			HOTween.To(transform, 0.5f * path.Count, new TweenParms().Prop("localPosition", new PlugVector3Path(path.ToArray(), PathType.Linear)).Loops(-1).Ease(EaseType.Linear));
	}
}

/// <summary>"Connecting ..." shown while the ranking loads, its dots coming one by one.</summary>
public class DailyRankingLoading : MonoBehaviour {
	public tk2dTextMesh text;

	public void AnimateConnecting(string message) {
		StopCoroutine("CoAnimate");
		StartCoroutine("CoAnimate", message);
	}

	System.Collections.IEnumerator CoAnimate(string message) {
		string stem = message.TrimEnd('.', ' ');
		for (int i = 0; ; i = (i + 1) % 4) {
			text.text = stem + " " + new string('.', i);
			text.Commit();
			yield return new WaitForSeconds(0.3f);
		}
	}
}

/// <summary>A camera that renders the scene into a texture of the given size.</summary>
public class RenderTextureCamera : MonoBehaviour {
	public int width;
	public int height;

	public Texture2D BuildTexture2D() { return new Texture2D(width, height); }
}
