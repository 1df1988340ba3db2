// Stand-in for UnityEngine.Resources and TextAsset: assets are the files under one folder
// (Resources beside the program unless the host names another), found by name without extension.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		public static string Folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) {
			string dir = System.IO.Path.Combine(Folder, System.IO.Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir).FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == System.IO.Path.GetFileName(path))
				: null;
			if (file == null) return null;
			return new TextAsset { name = System.IO.Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
