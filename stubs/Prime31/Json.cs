// Stand-in for Prime31's JSON helpers (namespace Prime31): Json.encode/decode and the JsonExtensions
// methods. The JSON work is done by LitJson; decode hands back plain objects: Dictionary<string, object>,
// List<object>, string, long (whole numbers), double, bool or null.
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Prime31
{
	public static class Json
	{
		public static string encode(object obj)
		{
			return JsonMapper.ToJson(obj);
		}

		// Returns null when the text is not JSON.
		public static object decode(string json)
		{
			try
			{
				return ToPlain(JsonMapper.ToObject(json));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToPlain(JsonData data)
		{
			if (data == null)
			{
				return null;
			}
			if (data.IsObject)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (string key in data.Keys)
				{
					dictionary[key] = ToPlain(data[key]);
				}
				return dictionary;
			}
			if (data.IsArray)
			{
				List<object> list = new List<object>();
				foreach (JsonData item in data)
				{
					list.Add(ToPlain(item));
				}
				return list;
			}
			if (data.IsString)
			{
				return (string)data;
			}
			if (data.IsBoolean)
			{
				return (bool)data;
			}
			if (data.IsDouble)
			{
				return (double)data;
			}
			if (data.IsInt)
			{
				return (long)(int)data;
			}
			// Empty text gives a JsonData of no type.
			return data.IsLong ? (object)(long)data : null;
		}
	}

	public static class JsonExtensions
	{
		public static string toJson(this IDictionary obj)
		{
			return Json.encode(obj);
		}

		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			return Json.decode(json) as Dictionary<string, object>;
		}

		public static List<object> listFromJson(this string json)
		{
			return Json.decode(json) as List<object>;
		}
	}
}
