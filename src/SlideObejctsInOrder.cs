/*
 * Animates a set of objects back into the local positions saved in Awake, so they must be in place
 * by then. Plain objects are lowered by animationDistance and tweened back up with an elastic
 * ease. Objects that carry a tk2dUIItem are faded instead of moved. In() schedules every object in
 * one sequence with staggered starts, and In(idx) animates one object at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SeltaVex;

public class SlideObejctsInOrder : MonoBehaviour {
	
	/// <summary>
	/// Object i starts ANIMATION_GAP*i seconds into the sequence. For example, the third object
	/// starts at 0.4 s.
	/// </summary>
	private const float ANIMATION_GAP = 0.2f;
	public float animationDistance;
	public Transform[] objects;
	/// <summary>
	/// One entry per element of `objects`, in the same order.
	/// </summary>
	private List<Vector3> originalPositions = new List<Vector3>();
	
	void Awake() {
		SaveOriginalPos();
	}
	
	public Sequence In() {
		// Restoring positions first keeps repeated calls from lowering objects further each time.
		ResetToOriginalPos();
		Sequence seq = new Sequence();
	
		for (int i = 0; i < objects.Length; i++) {
			tk2dUIItem uiItem = objects[i].GetComponent<tk2dUIItem>();
			
			if (uiItem != null) {
				seq.Insert(ANIMATION_GAP * i, AnimateButtonIdle(uiItem.transform));
			} else {
				Vector3 position = objects[i].localPosition;
				// Drops the object by animationDistance. The tween below then raises it back over
				// 1 second.
				position.y -= animationDistance;
				
				objects[i].localPosition = position;
				
				TweenParms tp = new TweenParms()
					.Prop("localPosition", originalPositions[i])
					.Ease(EaseType.EaseOutElastic,1,0.6f);
					
				seq.Insert(ANIMATION_GAP * i, HOTween.To(objects[i],1,tp));
			}
		}
		
		seq.Play();
		
		return seq;
	}
	
	/// <summary>
	/// Animates a single object. Index 0 resets and lowers every object but the UI items, so the
	/// caller must go through the indexes in order starting at 0.
	/// </summary>
	public Sequence In(int idx) {
		if(idx == 0) {
			ResetToOriginalPos();
			
			for (int i = 0; i < objects.Length; i++) {
				if (objects[i].GetComponent<tk2dUIItem>() != null) continue;
				Vector3 position = objects[i].localPosition;
				position.y -= animationDistance;
				
				objects[i].localPosition = position;
			}	
		}
		
		Sequence seq = new Sequence();

		// UI items are only faded and never moved, so index 0 does not lower them.
		tk2dUIItem uiItem = objects[idx].GetComponent<tk2dUIItem>();
		if(uiItem!=null) {
			// UI items take only the fade, and their sequence is played and returned here.
			seq.Insert(0, AnimateButtonIdle(uiItem.transform));
			seq.Play();
			return seq;
		}
		else {
			TweenParms tp = new TweenParms()
				.Prop("localPosition", originalPositions[idx])
				.Ease(EaseType.EaseOutElastic,1,0.6f);

			seq.Insert(0, HOTween.To(objects[idx],1,tp));
		}
		
		seq.Play();
		
		return seq;
	}
	
	private void ResetToOriginalPos() {
		for (int i = 0; i < objects.Length; i++) {
			objects[i].localPosition = originalPositions[i];
		}
	}
	
	private void SaveOriginalPos() {
		for (int i = 0; i < objects.Length; i++) {
			originalPositions.Add(objects[i].localPosition);
		}
	}
	
	private Sequence AnimateButtonIdle(Transform t) {
		return t.gameObject.FadeInRecursively(0.5f, 1.0f);
	}
}
