// Stand-in for JsonUtils (MyUnityFrameWork, the game's customised fork): JSON of public fields and properties.
using System.Text.Encodings.Web;
using System.Text.Json;

public static class JsonUtils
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

    /// <summary>
    /// Throws on text that is not JSON of T, an empty text included.
    /// </summary>
    public static T FromJson<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, s_options);
    }
}
