using System.IO;
using UnityEngine;

/// <summary>
/// The game's data, loaded once from the level file (Resources "Data") through DataBuilder.
/// </summary>
public static class DataContainer<T> where T : class {
	static T data;

	public static T Data {
		get {
			if (data == null) {
				TextAsset asset = Resources.Load<TextAsset>(DataContainer.FileName);
				using (MemoryStream stream = new MemoryStream(asset.bytes))
					data = (T)new DataBuilder().Deserialize(stream, null, typeof(T));
			}
			return data;
		}
	}
}

public static class DataContainer {
	public const string FileName = "Data";

	public static global::Data.Root Data { get { return DataContainer<global::Data.Root>.Data; } }
}
