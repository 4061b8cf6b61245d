using FrameWork.SDKManager;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class LocalReportClass : LogInterface
{
    public string activeUrl = "";
    public string payUrl = "";
    public string ADUrl = "";
    public string eventUrl = "";
    public string secretKey = "";

    #region 接口

    const string EventName_ReportUserData = "ReportUserData";
    string s_accountID = "";
    string s_channel = "";
    string s_version = "";
    string s_ip = "";

    /// <summary>
    /// 登录事件
    /// </summary>
    /// <param name="accountID">登录的账号</param>
    ///<param name="data">传给服务器的数据</param>
    public override void LogLogin(string accountID, Dictionary<string, string> data)
    {
        Init();
        s_accountID = accountID;
        ApplicationInfoData infoData = ApplicationInfoCollecter.GetInfoData("NetworkState", "DeviceIP");
        s_ip = infoData == null ? "" : infoData.value.ToString();
        
        Dictionary<string, string> paramsData = new Dictionary<string, string>();
        paramsData.Add("uuid", accountID);
#if UNITY_EDITOR
        string platformType = "Windows";
#else
        string platformType = "Android";
#endif
        string channel = FrameWork.SDKManager.SDKManager.GetProperties("ChannelName", platformType);

        string[] _split = SystemInfo.deviceModel.Split(' ');
        paramsData.Add("channel", channel);
        paramsData.Add("brand", _split[0]);
        paramsData.Add("deviceName", SystemInfo.deviceModel);
        paramsData.Add("version", ApplicationManager.Version);
        paramsData.Add("processorType", SystemInfo.processorType);
        paramsData.Add("processorCount", SystemInfo.processorCount.ToString());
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
        int width = Screen.width, height = Screen.height;
        if (width < height)
        {
            width = Screen.height;
            height = Screen.width;
        }
        paramsData.Add("resolution", width + "x" + height.ToString());
        
        if(data!=null)
        {
            foreach (var _item in data)
            {
                if (!paramsData.ContainsKey(_item.Key))
                {
                    paramsData.Add(_item.Key, _item.Value);
                }
            }
        }
        Log(EventName_ReportUserData, paramsData);
    }

    /// <summary>
    /// 事件上报接口
    /// </summary>
    /// <param name="eventID">事件ID</param>
    /// <param name="paramsData">玩家自定义数据</param>
    public override void Log(string eventID, Dictionary<string, string> paramsData)
    {
        Init();
        if (paramsData == null)
        {
            paramsData = new Dictionary<string, string>();
        }
        Dictionary<string, string> packageData = new Dictionary<string, string>();
        Dictionary<string, string> properties = null;
        string url = null;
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
        packageData.Add("properties", properties == null ? "" : JsonUtils.ToJson(properties));
        if (!packageData.ContainsKey("uuid"))
        {
            packageData.Add("uuid", s_accountID);
        }
        if(!packageData.ContainsKey("version"))
        {
            packageData.Add("version", s_version);
        }
        packageData.Add("name", eventID);
        packageData.Add("create_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        packageData.Add("create_ip", s_ip);
        if (eventID == EventName_ReportUserData)
        {
            packageData.Add("last_login_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            packageData.Add("last_login_ip", s_ip);
        }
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
        reportData.Add("create_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        reportData.Add("create_ip", s_ip);
        WebSend(payUrl, reportData);
    }
    #endregion

    #region 管理器相关
    bool s_isInit = false;

    public override void Init()
    {
        if (s_isInit)
        {
            return;
        }
        s_isInit = true;
        activeUrl = FrameWork.SDKManager.SDKManager.GetProperties("LocalReport_ActiveUrl", activeUrl);
        payUrl = FrameWork.SDKManager.SDKManager.GetProperties("LocalReport_PayUrl", payUrl);
        ADUrl = FrameWork.SDKManager.SDKManager.GetProperties("LocalReport_ADUrl", ADUrl);
        eventUrl = FrameWork.SDKManager.SDKManager.GetProperties("LocalReport_EventUrl", eventUrl);
        secretKey = FrameWork.SDKManager.SDKManager.GetProperties("LocalReport_PayUrl", secretKey);

        string platformType = "GameCenter";
        s_channel = FrameWork.SDKManager.SDKManager.GetProperties("ChannelName", platformType);
        s_version = ApplicationManager.Version;
        IPGeolocationManager.GetIPGeolocation((res) => { s_ip = res.ipv4; }); ;
        LoadRecord();

        Debug.Log("上报初始化");
        ApplicationManager.s_OnApplicationUpdate += Update;
    }

    const string c_recordKey = "LocalReport";
    const float c_TimerSpace = 5f;
    const float c_ReSendNum = 10f;
    float s_timer = 0f;

    [Serializable]
    class PostData
    {
        public string url;
        public Dictionary<string, string> data;

        public PostData(string url, Dictionary<string,string> data)
        {
            this.url = url;
            this.data = data;
        }
    }
    List<PostData> postList;

    void SaveRecord()
    {
        string str = JsonUtils.ToJson(postList);
        PlayerPrefs.SetString(c_recordKey, str);
    }

    void LoadRecord()
    {
        string str = PlayerPrefs.GetString(c_recordKey,"");
        if(string.IsNullOrEmpty(str))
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
        if(string.IsNullOrEmpty(url))
        {
            Debug.Log("本地Http上报地址是 null!");
            return;
        }
        string sn = GenerateSign(data);

        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (var _item in data)
        {
            dic.Add(UnityWebRequest.EscapeURL(_item.Key), UnityWebRequest.EscapeURL(_item.Value));
        }
        data.Clear();
        data = dic;
        data.Add("sign", sn);
        UnityWebRequestTool.Post(url, data, (error, json) =>
        {
            try
            {
                var resultDic = JsonUtils.FromJson<Dictionary<string, string>>(json);
                string flag = "";
                if (resultDic.TryGetValue("status", out flag))
                {
                    if (flag == "1")
                    {
                        Debug.Log("事件上报成功:" + JsonUtils.ToJson(data));
                    }
                    else
                    {
                        Debug.Log("上报失败");
                        postList.Add(new PostData(url, data));
                        SaveRecord();
                    }
                }
                else
                {
                    Debug.Log("上报失败");
                    postList.Add(new PostData(url, data));
                    SaveRecord();
                }
            }
            catch (Exception e)
            {
                Debug.Log("上报失败");
                postList.Add(new PostData(url, data));
                SaveRecord();
            }
        });
    }

    void Update()
    {
        s_timer += Time.deltaTime;
        if (s_timer > c_TimerSpace)
        {
            s_timer -= c_TimerSpace;
            for(int i=0;i< c_ReSendNum && i<postList.Count;i++)
            {
                var post = postList[i];

                UnityWebRequestTool.Post(post.url,post.data, (info, json)=> 
                {
                    try
                    {
                        var dic = JsonUtils.FromJson<Dictionary<string, string>>(json);
                        string flag = "";
                        if (dic.TryGetValue("status", out flag))
                        {
                            if (flag == "1")
                            {
                                Debug.Log("事件重发成功");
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
        foreach(var _item in data)
        {
            str += _item.Value;
        }
        str += secretKey;
        return MD5Tool.GetMD5FromString(str);
    }

    #endregion
}
