/*
 * Stores game archive objects as JSON files under a fixed folder in Unity's persistent data path.
 * DataFile handles the file access and LitJson handles the conversion. GetJsonData returns null
 * when the file is empty or did not exist, because ReadFile returns an empty string in both cases.
 */
using LitJson;
using UnityEngine;

public class GameArchiveManager : SingletonInstance<GameArchiveManager>
{
    public static string archivePath = Application.persistentDataPath + "/LocalFile/PlayerData/ExternalVersion004";

    public T GetJsonData<T>(string fileName) where T : GameArchiveDataBase
    {
        string json = "";
        json = DataFile.GetInstance().ReadFile(archivePath, fileName);

        if (string.IsNullOrEmpty(json) || json == "" || json.Length == 0)
        {
            return null;
        }
        else
        {
            return JsonMapper.ToObject<T>(json);
        }
    }

    public void SaveJsonData(string data, string fileName)
    {
        DataFile.GetInstance().SaveFile(data, archivePath, fileName);
    }

    /// <summary>
    /// 把数据转成Json保存于本地
    /// </summary>
    public void SaveLocalData(GameArchiveDataBase data, string fileName)
    {
        // A null object is saved as an empty file, which GetJsonData later reads back as null.
        string json = data == null ? string.Empty : JsonMapper.ToJson(data);
        SaveJsonData(json, fileName);
    }
}
