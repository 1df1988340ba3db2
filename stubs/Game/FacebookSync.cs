// Stand-in for the maker's Facebook progress sync (a sign-in service): nobody is signed in, a
// sign-in is refused and every sync answers FAIL.
using System;
using UnityEngine;

public static class FacebookSync
{
	public static bool IsLogin() { return false; }

	public static void LogIn(Action<bool> callback) {
		Debug.Log("Facebook sync: sign-in refused");
		if (callback != null) callback(false);
	}

	public static void Logout() { }

	public static void SyncAllPackageLevelClearInfo(Action<SYNC_MESSAGE, Data.Package, bool> callback) {
		if (callback != null) callback(SYNC_MESSAGE.FAIL, null, true);
	}

	public static void SavePackageLevelClearInfo(Data.Package package) { }

	public static void SyncPurchasedInfo(Action<SYNC_MESSAGE> callback) {
		if (callback != null) callback(SYNC_MESSAGE.FAIL);
	}

	public static void SavePurchasedInfo() { }
	public static void SetSyncTime() { }
}
