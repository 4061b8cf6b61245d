/*
 * Reads JSON resources into LocalFileBase-derived objects with LitJson, and writes objects back as
 * JSON under Resources/LocalFile below Application.dataPath through DataFile.
 */
using LitJson;
using UnityEngine;

public class LocalFileMgr : SingletonInstance<LocalFileMgr>
{
    private static string localFilePath = Application.dataPath + @"/Resources/LocalFile";

    /// <summary>
    /// Returns null when the resource is missing, empty or not parseable; parse errors are logged
    /// with the file name rather than thrown.
    /// </summary>
    private T GetJsonData<T>(string fileName) where T : LocalFileBase
    {
        string jsonStr = string.Empty;
        if (ResourceManager.GetResourceIsExist(fileName))
        {
            TextAsset configData = ResourceManager.Load<TextAsset>(fileName);
            if (configData != null)
            {
                jsonStr = configData.text;
            }
        }
        if (string.IsNullOrEmpty(jsonStr) || jsonStr == "" || jsonStr.Length == 0)
        {
            return null;
        }
        T localFileBase = null;
        try
        {
            localFileBase = JsonMapper.ToObject<T>(jsonStr);
        }
        catch (System.Exception e)
        {
            CustomDebug.LogError(fileName + " load faild");
            CustomDebug.LogError(e.Message);
            localFileBase = default(T);
        }
        return localFileBase;
    }

    private void SaveJsonData(string data, string fileName)
    {
        SingletonInstance<DataFile>.GetInstance().SaveFile(data, localFilePath, fileName);
    }
    private void SaveLocalData(LocalFileBase data, string fileName)
    {
        // A null object is saved as an empty string, which GetJsonData later reads back as null.
        string jsonStr = data == null ? string.Empty : JsonMapper.ToJson(data);
        SaveJsonData(jsonStr, fileName);
    }
}
