using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// A player's progress on one data object. The level file does not hold it: it is kept in
	/// PlayerPrefs under the owner's key, and read back from there when the owner first asks.
	/// </summary>
	public abstract class RecordBase {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		[JsonIgnore]
		public string key;

		public void SaveContext() {
			if (string.IsNullOrEmpty(key)) return;
			PlayerPrefs.SetString(key, JsonSerializer.Serialize(this, GetType(), options));
			PlayerPrefs.Save();
		}

		/// <summary>The record saved under the key, or null when none is.</summary>
		public static T Load<T>(string key) where T : RecordBase {
			if (string.IsNullOrEmpty(key) || !PlayerPrefs.HasKey(key)) return null;
			T record = JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key), options);
			record.key = key;
			return record;
		}
	}
}

namespace Data
{
	/// <summary>A data object whose record is kept under its key.</summary>
	public abstract class Recorded<R> where R : RecordBase, new() {
		public string key;

		R _record;
		public R record { get { return _record ?? (_record = RecordBase.Load<R>(key) ?? NewRecord()); } }

		/// <summary>The record of a player who has not played this yet.</summary>
		protected virtual R NewRecord() { return new R { key = key }; }

		public void SaveContext() { record.SaveContext(); }
	}
}
