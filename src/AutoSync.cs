/*
 * Runs a loop that pulls level-clear and purchase data through FacebookSync every few seconds
 * while the component is enabled. The countdown and busy flag are static, so all instances share
 * one timer and one sync in progress.
 */
using UnityEngine;
using System.Collections;

public class AutoSync : MonoBehaviour {

	public const float SYNC_AUTO_TIME = 10f;
	public static float syncRemainTime = SYNC_AUTO_TIME;
	public static bool  isFinish = true;

	void OnEnable () 
	{
		StartAutoSync();
	}

	void OnDisable() 
	{
		StopAutoSync();
	}

	public void Restart()
	{
		StopAutoSync();
		StartAutoSync();
	}

	/// <summary>
	/// Each gate quietly skips starting the loop. Without a stored Facebook name it logs in first
	/// and starts the loop whatever the login result.
	/// </summary>
	void StartAutoSync() 
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		if(Facebook.Unity.FB.IsLoggedIn == false)
		{
			return;
		}
		if(DataContainer<Data.Root>.Data.gameData.record.isProgressSync == false)
		{
			return;
		}
		if(PlayerPrefs.GetString("MyFacebookName", string.Empty) == string.Empty)
		{
			FacebookSync.LogIn((bool login) => {
				StartCoroutine ("SyncAllPackageLevelClearInfo");
			});
		}
		else
		{
			StartCoroutine ("SyncAllPackageLevelClearInfo");
		}
	}

	void StopAutoSync() 
	{
		StopCoroutine ("SyncAllPackageLevelClearInfo");
	}

	/// <summary>
	/// Ticks once a second. Starting from 10, the check first sees a value below 1 after ten ticks,
	/// so the first sync fires about ten seconds in. While a sync runs the count keeps falling
	/// below zero. Only the package callback with _isFinish true clears the busy flag and resets
	/// the count to 10.
	/// </summary>
	IEnumerator SyncAllPackageLevelClearInfo() {
		while(true)
		{
			if((syncRemainTime < 1.0f) && (isFinish == true))
			{
				isFinish = false;
				FacebookSync.SyncAllPackageLevelClearInfo((SYNC_MESSAGE sync, Data.Package _package, bool _isFinish)=>{
					switch(sync)
					{
					case SYNC_MESSAGE.NO_UPDATE:
						break;
					default:
					{
						FacebookSync.SavePackageLevelClearInfo(_package);
						Scene scene = Scene.CurrentScene();
						scene.SendMessage("OnSync", null, SendMessageOptions.DontRequireReceiver);
						break;
					}
					}
					if(_isFinish == true)
					{
						isFinish = true;
						syncRemainTime = SYNC_AUTO_TIME;
					}
				});

				FacebookSync.SyncPurchasedInfo((SYNC_MESSAGE sync) =>
				                               {
					switch(sync)
					{
					case SYNC_MESSAGE.NO_UPDATE:
						break;
					default:
					{
						FacebookSync.SavePurchasedInfo();
						Scene scene = Scene.CurrentScene();
						scene.SendMessage("OnSync", null, SendMessageOptions.DontRequireReceiver);

						FacebookSync.SetSyncTime();
						break;
					}
					}
					});
			}
			yield return new WaitForSeconds(1.0f);
			syncRemainTime--;
		}
	}
}
