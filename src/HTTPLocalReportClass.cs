/*
 * Sends analytics reports for logins, custom events, payments and ads as signed HTTP POSTs, and
 * keeps failed posts in PlayerPrefs so they can be retried. Every public logging method calls Init
 * first. Init reads the URLs from SDK properties, loads the retry queue, hooks Update into the
 * application update loop and creates the real-time clock used for timestamps. Each payload goes
 * through WebSend, which signs the raw values with GenerateSign, URL-escapes keys and values, and
 * posts the result. A response without status "1" puts the escaped, signed copy into postList and
 * saves it. Update resends up to ten queued posts every five seconds and removes each one that
 * succeeds.
 */
using FrameWork.SDKManager;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class HTTPLocalReportClass : LogInterface
{
    /// <summary>
    /// These endpoint and key fields act only as the second argument to SDKManager.GetProperties in
    /// Init, whose results replace them.
    /// </summary>
    public string activeUrl = "";
    public string payUrl = "";
    public string ADUrl = "";
    public string eventUrl = "";
    public string secretKey = "";
    /// <summary>
    /// Time server address handed to the RealTimeHttpLogServerParser that Init creates.
    /// </summary>
    public string getTimeURL = "http://timeserver.example/gd/time";

    /// <summary>
    /// Sent as device_sn; set once in Init from DeviceUniqueIdentifierHandle.
    /// </summary>
    string device_sn;

    #region 接口

    const string EventName_ReportUserData = "ReportUserData";
    /// <summary>
    /// Fallback uuid for payloads that lack one; it stays "null" until LogLogin runs.
    /// </summary>
    string s_accountID = "null";
    string s_channel = "";
    string s_version = "";

    /// <summary>
    /// 登录事件
    /// </summary>
    /// <param name="accountID">登录的账号</param>
    ///<param name="data">传给服务器的数据</param>
    public override void LogLogin(string accountID, Dictionary<string, string> data)
    {
        Debug.Log("LogLogin accountID"+ accountID);
        Init();
        s_accountID = accountID;
        Dictionary<string, string> paramsData = new Dictionary<string, string>();
        paramsData.Add("uuid", accountID);

        // Brand is the first space-separated token of the model string, so a model "Foo X10" gives
        // brand "Foo".
        string[] _split = SystemInfo.deviceModel.Split(' ');
        paramsData.Add("channel", SingletonInstance<AppCenter>.GetInstance().ChannelID);
        paramsData.Add("brand", _split[0]);
        paramsData.Add("deviceName", SystemInfo.deviceModel);
        paramsData.Add("version", SingletonInstance<AppCenter>.GetInstance().AppVersion);
        paramsData.Add("processorType", SystemInfo.processorType);
        paramsData.Add("processorCount", SystemInfo.processorCount.ToString());
        // There are three labels: not reachable, local area network (labelled wifi), and anything
        // else, which keeps the mobile-network default.
        string networkState = "移动网络";
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            networkState = "无网络";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            networkState = "wifi";
        }

        paramsData.Add("net", networkState);
        paramsData.Add("systemLanguage", Application.systemLanguage.ToString());
        paramsData.Add("memorySize", SystemInfo.systemMemorySize.ToString());
        paramsData.Add("graphicMemorySize", SystemInfo.graphicsMemorySize.ToString());
        paramsData.Add("shaderLevel", SystemInfo.graphicsShaderLevel.ToString());
        paramsData.Add("graphicDeviceType", SystemInfo.graphicsDeviceType.ToString());
        string[] os = SystemInfo.operatingSystem.Split(' ');
        paramsData.Add("os", os[0]);
        paramsData.Add("ov", SystemInfo.operatingSystem);
        // Resolution is always written larger side first, so a portrait 1080x2340 screen reports
        // "2340x1080".
        int width = Screen.width, height = Screen.height;
        if (width < height)
        {
            width = Screen.height;
            height = Screen.width;
        }
        paramsData.Add("resolution", width + "x" + height.ToString());

        // Caller data only fills keys that are not already set, so the collected device fields win
        // on a clash.
        if (data != null)
        {
            foreach (var _item in data)
            {
                if (!paramsData.ContainsKey(_item.Key))
                {
                    paramsData.Add(_item.Key, _item.Value);
                }
            }
        }
        // Sent under the special event name, which makes Log post these fields flat to activeUrl.
        Log(EventName_ReportUserData, paramsData);
    }

    /// <summary>
    /// 事件上报接口
    /// </summary>
    /// <param name="eventID">事件ID</param>
    /// <param name="paramsData">玩家自定义数据</param>
    public override void Log(string eventID, Dictionary<string, string> paramsData)
    {
        // Init has to run first, because it sets the URLs, s_version, device_sn and the time
        // manager that GetCurrentTime reads.
        Init();
        if (paramsData == null)
        {
            paramsData = new Dictionary<string, string>();
        }
        Dictionary<string, string> packageData = new Dictionary<string, string>();
        Dictionary<string, string> properties = null;
        string url = null;
        // ReportUserData copies every parameter to the top level, sends an empty properties object
        // and goes to activeUrl. Any other event nests its parameters as JSON under properties and
        // goes to eventUrl.
        if (eventID == EventName_ReportUserData)//特殊事件打包处理
        {
            foreach (var _item in paramsData)
            {
                packageData.Add(_item.Key, _item.Value);
            }
            properties = new Dictionary<string, string>();
            url = activeUrl;
        }
        else
        {
            properties = paramsData;
            url = eventUrl;
        }
        // For ReportUserData, a parameter already keyed properties, name, create_time or
        // last_login_time makes the matching Add throw ArgumentException.
        packageData.Add("properties", properties == null ? "" : JsonUtils.ToJson(properties));
        // uuid, version and device_sn are defaults added only when absent, so values supplied in
        // the parameters are kept.
        if (!packageData.ContainsKey("uuid"))
        {
            packageData.Add("uuid", s_accountID);
        }
        if (!packageData.ContainsKey("version"))
        {
            packageData.Add("version", s_version);
        }
        if (!packageData.ContainsKey("device_sn"))
        {
            packageData.Add("device_sn", device_sn);
        }
        packageData.Add("name", eventID);
        packageData.Add("create_time", GetCurrentTime());
        if (eventID == EventName_ReportUserData)
        {
            packageData.Add("last_login_time", GetCurrentTime());
        }
        // If the chosen URL is empty, WebSend logs and drops the event without queueing it.
        WebSend(url, packageData);
    }
    /// <summary>
    /// 礼包支付事件
    /// </summary>
    /// <param name="orderID">订单编号</param>
    /// <param name="goodsID">礼包ID</param>
    /// <param name="count">数量</param>
    /// <param name="price">礼包价格</param>
    /// <param name="currency">货币类型（RMB，CNY，人民币）</param>
    /// <param name="payment">支付接口（支付宝，微信，applestore）</param>
    public override void LogPay(string orderID, string goodsID, int count, float price, string currency, string payment)
    {
        Init();
        Dictionary<string, string> reportData = new Dictionary<string, string>();
        reportData.Add("uuid", s_accountID);
        reportData.Add("goods_id", goodsID);
        reportData.Add("order_id", orderID);
        reportData.Add("response", payment);
        reportData.Add("price", price.ToString());
        reportData.Add("channel", s_channel);
        reportData.Add("version", s_version);
        reportData.Add("create_time", GetCurrentTime());
        // The payment payload is flat with no properties field, and its create_time comes from the
        // real-time clock.
        WebSend(payUrl, reportData);
    }

    public override void LogAD(string ad_id, string name, bool result, string cause)
    {
        Init();
        Dictionary<string, string> reportData = new Dictionary<string, string>();
        reportData.Add("uuid", s_accountID);
        reportData.Add("ad_id", ad_id);
        // name.ToString() throws NullReferenceException when name is null; a null cause becomes an
        // empty string instead.
        reportData.Add("name", name.ToString());
        if (cause == null)
        {
            cause = "";
        }
        reportData.Add("cause", cause);
        // Result is encoded as "1" or "0"; source is the ad SDK name that SDKManager currently
        // reports.
        reportData.Add("result", result ? "1" : "0");
        reportData.Add("source", SDKManager.GetNowADSDKName());
        reportData.Add("channel", s_channel);
        reportData.Add("version", s_version);
        reportData.Add("create_time", GetCurrentTime());
        WebSend(ADUrl, reportData);
    }

    #endregion
    private string GetCurrentTime()
    {
        DateTime time;
        manager.TryGetRealUTCTime(out time);

        // Shifts the UTC value eight hours ahead before formatting, so a UTC time of 16:30 is
        // written as 00:30 of the next day.
        return time.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss");
    }

    #region 管理器相关
    bool s_isInit = false;

    public override void Init()
    {
        // This guard makes Init run once per instance, so the Update subscription and the
        // RealTimeManager are each created only once.
        if (s_isInit)
        {
            return;
        }
        s_isInit = true;
        activeUrl = SDKManager.GetProperties("LocalReport_ActiveUrl", activeUrl);
        payUrl = SDKManager.GetProperties("LocalReport_PayUrl", payUrl);
        ADUrl = SDKManager.GetProperties("LocalReport_ADUrl", ADUrl);
        eventUrl = SDKManager.GetProperties("LocalReport_EventUrl", eventUrl);
        secretKey = SDKManager.GetProperties("LocalReport_PayUrl", secretKey);

        device_sn = DeviceUniqueIdentifierHandle.GetUniqueIdentifier();
        s_version = SingletonInstance<AppCenter>.GetInstance().AppVersion;
        s_channel = SingletonInstance<AppCenter>.GetInstance().ChannelID;
        // The queue must be loaded before Update is subscribed, because Update indexes postList.
        LoadRecord();

        Debug.Log("上报初始化");
        ApplicationManager.s_OnApplicationUpdate += Update;

        // GetCurrentTime reads this manager, so no timestamp can be produced before Init has run.
        manager = RealTimeManager.Create(120f,
            new RealTimeHttpLogServerParser(getTimeURL)
            );
    }

    const string c_recordKey = "LocalReport";
    /// <summary>
    /// Update retries every c_TimerSpace seconds and sends at most c_ReSendNum queued posts per
    /// round.
    /// </summary>
    const float c_TimerSpace = 5f;
    const float c_ReSendNum = 10f;
    float s_timer = 0f;

    /// <summary>
    /// Queue entry stored through JsonUtils. data holds the escaped, signed dictionary, so a retry
    /// posts it exactly as it was first built.
    /// </summary>
    [Serializable]
    class PostData
    {
        public string url;
        public Dictionary<string, string> data;

        public PostData(string url, Dictionary<string, string> data)
        {
            this.url = url;
            this.data = data;
        }
    }
    List<PostData> postList;
    RealTimeManager manager;

    /// <summary>
    /// Rewrites the whole queue to PlayerPrefs under c_recordKey after every change.
    /// </summary>
    void SaveRecord()
    {
        string str = JsonUtils.ToJson(postList);
        PlayerPrefs.SetString(c_recordKey, str);
    }

    void LoadRecord()
    {
        string str = PlayerPrefs.GetString(c_recordKey, "");
        // An absent or empty saved string yields a fresh empty queue; otherwise the saved JSON
        // list is restored.
        if (string.IsNullOrEmpty(str))
        {
            postList = new List<PostData>();
        }
        else
        {
            postList = JsonUtils.FromJson<List<PostData>>(str);
        }
    }

    void WebSend(string url, Dictionary<string, string> data)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("本地Http上报地址是 null!");
            return;
        }
        // The signature covers the raw, unescaped values. The sign entry is added afterwards, so
        // it is not part of the hashed string.
        string sn = GenerateSign(data);

        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (var _item in data)
        {
            // The escaped copy is what gets posted and, on failure, queued. data stays unescaped
            // for the success log.
            dic.Add(UnityWebRequest.EscapeURL(_item.Key), UnityWebRequest.EscapeURL(_item.Value));
        }
        dic.Add("sign", sn);
        // The outcome is judged only from the response JSON. Status "1" means success; any other
        // status, no status, or an exception while parsing the body queues dic for retry.
        UnityWebRequestTool.Post(url, dic, (error, json)=>
        {
            try
            {
                var resultDic = JsonUtils.FromJson<Dictionary<string, string>>(json);
                string flag = "";
                if (resultDic.TryGetValue("status", out flag))
                {
                    if (flag == "1")
                    {
                        // This inner try is needed because pay and AD payloads have no name key,
                        // so data["name"] throws KeyNotFoundException, which is swallowed here.
                        try
                        {
                            Debug.Log(data["name"] + "事件上报成功:" + JsonUtils.ToJson(data)+" "+url) ;
                        }
                        catch (Exception e)
                        {

                        }
                    }
                    else
                    {
                        Debug.Log("上报失败  " + url);
                        postList.Add(new PostData(url, dic));
                        SaveRecord();
                    }
                }
                else
                {
                    Debug.Log("上报失败  " + url);
                    postList.Add(new PostData(url, dic));
                    SaveRecord();
                }
            }
            catch (Exception e)
            {
                Debug.Log("上报失败"+" "+url);
                postList.Add(new PostData(url, dic));
                SaveRecord();
            }
        });
    }

    void Update()
    {
        // The timer keeps the overshoot: 4.9 s plus a 0.2 s frame reaches 5.1, fires, and carries
        // 0.1 s into the next round.
        s_timer += Time.deltaTime;
        if (s_timer > c_TimerSpace)
        {
            s_timer -= c_TimerSpace;
            // Only entries at the head of the queue are sent, at most ten per round.
            for (int i = 0; i < c_ReSendNum && i < postList.Count; i++)
            {
                var post = postList[i];

                UnityWebRequestTool.Post(post.url, post.data, (info, json) =>
                {
                    try
                    {
                        var dic = JsonUtils.FromJson<Dictionary<string, string>>(json);
                        string flag = "";
                        // Only status "1" removes the entry and saves; any other response or
                        // exception leaves it for the next round.
                        if (dic.TryGetValue("status", out flag))
                        {
                            if (flag == "1")
                            {
                                Debug.Log("事件重发成功");
                                // Removal is by reference to the captured post, so it finds the
                                // right entry even after earlier removals have shifted indexes.
                                postList.Remove(post);
                                SaveRecord();
                            }
                        }
                    }
                    catch (Exception e)
                    {

                    }
                });
            }
        }
    }
    #endregion

    #region 网络请求相关

    string GenerateSign(Dictionary<string, string> data)
    {
        string str = "";
        foreach (var _item in data)
        {
            // Values are joined in the dictionary's enumeration order, without keys or separators.
            // secretKey is then appended and MD5Tool hashes the result, so values "a" and "b" with
            // key "k" hash "abk".
            str += _item.Value;
        }
        str += secretKey;
        return MD5Tool.GetMD5FromString(str);
    }

    #endregion
}
