/*
 * Serializable key/value string pair with static helpers that convert a list of pairs to a string
 * dictionary and back; a null list or dictionary gives an empty result.
 */
using System.Collections.Generic;

public class KeyValueData
{
    public string key = "";
    public string value = "";

    public KeyValueData() { }

    public KeyValueData(string key, string value)
    {
        this.key = key;
        this.value = value;
    }

    /// <summary>
    /// List to Dictionary
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static Dictionary<string, string> KeyValueDataList2Dictionary(List<KeyValueData> list)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();

        if (list != null)
        {
            foreach (KeyValueData item in list)
            {
                // A repeated key makes Dictionary.Add throw, so keys in the list must be unique;
                // for example, two items with key "a" fail on the second one.
                param.Add(item.key, item.value);

            }
        }

        return param;
    }

    /// <summary>
    /// Dictionary to List
    /// </summary>
    /// <param name="dic"></param>
    /// <returns></returns>
    public static List<KeyValueData> Dictionary2KeyValueDataList(Dictionary<string, string> dic)
    {
        List<KeyValueData> list = new List<KeyValueData>();

        if (dic != null)
        {
            // The list order follows the dictionary's enumeration order.
            foreach (var item in dic)
            {
                KeyValueData data = new KeyValueData(item.Key, item.Value);
                list.Add(data);
            }
        }
        return list;
    }
}
