/*
 * Each time the object is enabled, a coroutine keeps tweening its local rotation a further 90
 * degrees about Z over 4.5 seconds, and stops once the object is deactivated.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class AnimateShine : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine(coAnimateShine());
	}
	
	IEnumerator coAnimateShine()
	{
		float animateSec = 4.5f;
		
		while (true){				
			if (gameObject.activeSelf == false)
				break;					
			
			TweenParms parms = new TweenParms();
			parms.Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, 90f), EaseType.Linear, true).Beyond360());
			yield return StartCoroutine(HOTween.To(this.transform, animateSec, parms).WaitForCompletion());		
		}
	}
}
