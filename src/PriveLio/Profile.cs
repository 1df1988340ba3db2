using System;
using UnityEngine;

namespace PriveLio
{
	public static class Profile {
		const string Key = "PriveLio.Profile.ADID";

		/// <summary>The player's id: made once and kept in PlayerPrefs.</summary>
		public static string ADID {
			get {
				if (!PlayerPrefs.HasKey(Key)) {
					PlayerPrefs.SetString(Key, Guid.NewGuid().ToString("N"));
					PlayerPrefs.Save();
				}
				return PlayerPrefs.GetString(Key);
			}
		}

		/// <summary>The cheat buttons work only in the maker's test builds.</summary>
		public static bool IsEnableCheat { get { return false; } }
	}
}
