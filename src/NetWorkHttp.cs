/*
 * Sends one HTTP GET or POST at a time from a component and logs either the response text or the
 * error. Calls made while a request is running are dropped, not queued, because isConnecting stays
 * set until the request coroutine ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// http网络请求组件
/// </summary>
public class NetWorkHttp : MonoBehaviour
{
    /// <summary>
    /// Seconds allowed without any download progress, shared by all instances. It is measured with
    /// Time.time, so it follows the game's time scale.
    /// </summary>
    public static int downloadTimeOut = 5;

    private bool isConnecting = false;

    public void Get(string url)
    {
        if (isConnecting)
            return;
        StartCoroutine(Connect(url));
    }

    public void Post(string url, string data)
    {
        if (isConnecting)
            return;
        StartCoroutine(Connect(url, true, data));
    }

    IEnumerator Connect(string url, bool post = false, string data = "")
    {
        isConnecting = true;
        UnityWebRequest uwr;
        if(post)
        {
            uwr = UnityWebRequest.Post(url, data);
        }
        else
        {
            uwr = UnityWebRequest.Get(url);
        }
        uwr.SendWebRequest();
        float timeOut = Time.time;
        bool isTimeOut = false;
        float progress = uwr.downloadProgress;

        while (uwr != null && !uwr.isDone)
        {
            // Any increase in progress restarts the no-progress timer, so slow but steady
            // transfers are not cut off.
            if (progress < uwr.downloadProgress)
            {
                progress = uwr.downloadProgress;
                timeOut = Time.time;
            }

            if (Time.time - timeOut > downloadTimeOut)
            {
                isTimeOut = true;
                break;
            }

            yield return 0;
        }

        // A timed-out request logs nothing and is simply disposed.
        if (!isTimeOut)
        {
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError("http 网络连接错误 ; " + uwr.error);
            }
            else
            {
                Debug.Log(uwr.downloadHandler.text);
            }
        }
        yield return 0;
        uwr.Dispose();

        isConnecting = false;
    }
}
