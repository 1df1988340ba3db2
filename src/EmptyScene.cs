using UnityEngine;


public class EmptyScene : MonoBehaviour {
	// Use this for initialization
	void Start()
	{
		// Redirects straight to the Loading scene on start.
		Application.LoadLevel("Loading");
	}
	
}
