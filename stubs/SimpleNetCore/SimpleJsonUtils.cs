// Stand-in for SimpleNetManager.SimpleJsonUtils (SimpleNet): the JSON form of message bodies (public fields and properties).
using System;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleNetManager
{
    public static class SimpleJsonUtils
    {
        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object data)
        {
            if (data == null)
            {
                return "null";
            }
            return JsonSerializer.Serialize(data, data.GetType(), s_options);
        }

        public static object FromJson(Type type, string json)
        {
            return JsonSerializer.Deserialize(json, type, s_options);
        }
    }
}
