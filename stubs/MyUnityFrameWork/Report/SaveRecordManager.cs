// Stand-in for SaveRecordManager (MyUnityFrameWork, the game's customised fork): keeps values by key in JSON record files under persistentDataPath/SaveRecord/<directory>/<file>.json.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveRecordManager
{
    private const string RootDirectory = "SaveRecord";

    private string customDirectory = "";

    public SaveRecordManager SetCustomDirectory(string dirName)
    {
        customDirectory = dirName ?? "";
        return this;
    }

    public void SaveRecord(string fileName, string key, object value)
    {
        Dictionary<string, string> record = ReadRecordFile(fileName);
        record[key] = JsonUtils.ToJson(value);
        string path = GetRecordPath(fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonUtils.ToJson(record));
    }

    /// <summary>
    /// defaultValue when the file or key is missing.
    /// </summary>
    public T GetRecord<T>(string fileName, string key, T defaultValue = default(T))
    {
        string json;
        if (ReadRecordFile(fileName).TryGetValue(key, out json))
        {
            return JsonUtils.FromJson<T>(json);
        }
        return defaultValue;
    }

    private Dictionary<string, string> ReadRecordFile(string fileName)
    {
        string path = GetRecordPath(fileName);
        if (!File.Exists(path))
        {
            return new Dictionary<string, string>();
        }
        return JsonUtils.FromJson<Dictionary<string, string>>(File.ReadAllText(path));
    }

    private string GetRecordPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, RootDirectory, customDirectory, fileName + ".json");
    }
}
