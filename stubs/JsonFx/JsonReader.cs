// Stand-in for JsonFx.Json.JsonReader: reads JSON through System.Text.Json into public fields and
// properties, List<T>, and classes that are dictionaries (each member becomes a key).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string json) {
			// Malformed text throws System.Text.Json's JsonException in this stub, whereas JsonFx
			// throws its own JsonDeserializationException.
			using (JsonDocument doc = JsonDocument.Parse(json))
				return (T)Read(doc.RootElement, typeof(T));
		}

		static object Read(JsonElement e, Type type) {
			if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined) return null;
			if (type == typeof(object)) return Plain(e);
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(Plain(e), type);
			if (type.IsArray) return ToArray(e.EnumerateArray().Select(x => Read(x, type.GetElementType())), type.GetElementType());
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, type.GetGenericArguments()[0]));
				return list;
			}
			object obj = Activator.CreateInstance(type);
			if (obj is IDictionary dict) {
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Plain(p.Value);
				return obj;
			}
			foreach (JsonProperty p in e.EnumerateObject()) {
				// Members are matched here only by their exact public name, unlike JsonFx, which
				// also honours its JsonName and JsonIgnore attributes.
				FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
				PropertyInfo pi = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (f != null) f.SetValue(obj, Read(p.Value, f.FieldType));
				else if (pi != null && pi.CanWrite) pi.SetValue(obj, Read(p.Value, pi.PropertyType));
			}
			return obj;
		}

		static Array ToArray(IEnumerable<object> items, Type element) {
			object[] all = items.ToArray();
			Array a = Array.CreateInstance(element, all.Length);
			for (int i = 0; i < all.Length; i++) a.SetValue(all[i], i);
			return a;
		}

		/// <summary>A value with no declared type: numbers as int, long or double, objects as dictionaries.</summary>
		static object Plain(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Number:
				int i; long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToArray();
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
			}
			return null;
		}
	}
}
