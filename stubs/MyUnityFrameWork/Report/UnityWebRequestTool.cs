// Stand-in for UnityWebRequestTool (MyUnityFrameWork, the game's customised fork): a form POST through UnityWebRequest; the callback gets the error (null on success) and the response text.
using System.Collections.Generic;
using UnityEngine.Networking;

public class UnityWebRequestTool
{
    public static void Post(string uri, Dictionary<string, string> data, CallBack<string, string> callBack)
    {
        UnityWebRequest request = UnityWebRequest.Post(uri, data);
        request.SendWebRequest().completed += operation =>
        {
            string error = request.isNetworkError || request.isHttpError ? request.error : null;
            string text = request.downloadHandler.text;
            request.Dispose();
            if (callBack != null)
            {
                callBack(error, text);
            }
        };
    }
}
