using UnityEngine;

public class LoadingHandler : MonoBehaviour
{
	void Start()
	{	
		#if UNITY_ANDROID && !UNITY_EDITOR
		if( BMGDPR.IsEU() && PriveLio.Platform.IsGDPRAgreed == false ) {
			BMGDPR.ShowGDPR( null, (result) => {
				Application.LoadLevelAsync( "Play" );
				Handheld.StartActivityIndicator();
			});
			return;
		}
		#endif
		
		Application.LoadLevelAsync( "Play" );
		Handheld.StartActivityIndicator();
	}
};
