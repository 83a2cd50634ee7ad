// Stand-in for LitJson's JsonMapper: objects to JSON text and back, handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
