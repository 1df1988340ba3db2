// Stand-in for UnityEngine.PlayerPrefs: the values are kept in one file whose path the host sets,
// written on Save and when the application quits.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, string> values;

		/// <summary>The file the values are read from and saved to; null keeps them in memory only.</summary>
		public static string FilePath {
			get { return filePath; }
			set { filePath = value; values = null; }
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = filePath != null && File.Exists(filePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		// Each value is stored with its type, as Unity keeps ints and strings apart.
		static string Get(string key, string type) {
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Values[key] = "s:" + value; }

		public static int GetInt(string key, int defaultValue = 0) {
			string v = Get(key, "i:");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }

		public static void Save() {
			if (filePath != null) File.WriteAllText(filePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
