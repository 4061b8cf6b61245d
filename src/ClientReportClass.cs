using System;
using System.Collections.Generic;
using System.Linq;
using SimpleNetCore;
using UnityEngine;


/// <summary>
/// 客户端事件上报
/// </summary>
public class ClientReportClass : LogInterface
{

    const string EventName_ReportUserData = "ReportUserData";
    #region 安卓本地缓存
    /// <summary>
    /// 事件上报本地缓存管理器
    /// </summary>
    SaveRecordManager recordManager;
    /// <summary>
    /// 事件上报本地缓存文件名
    /// </summary>
    const string recordFileName = "UserReportData";
    /// <summary>
    /// 事件上报本地缓存键值
    /// </summary>
    const string recordKey = "online";
     #endregion

    /// <summary>
    /// 发送中的消息
    /// </summary>
    ClientReport2Server sendMsg;
    //是否正在发送
    bool isSend = false;
    //缓存消息
    List<ClientReport2Server> cacheMessage = new List<ClientReport2Server>();
    //发送超时时间
    float sendTimeout = 0;
    string s_accountID;
    string s_ip;

    #region 事件上报接口
    /// <summary>
    /// 登录事件
    /// </summary>
    /// <param name="accountID">登录的账号</param>
    ///<param name="data">传给服务器的数据</param>
    public override void LogLogin(string accountID,Dictionary<string, string> data)
    {
        s_accountID = accountID;
        ApplicationInfoData infoData = ApplicationInfoCollecter.GetInfoData("NetworkState", "DeviceIP");
        s_ip = infoData == null ?"": infoData.value.ToString();
        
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

    private void OnUserLogout(UserLogout2Client obj)
    {
        SaveRecord();
    }

    // <summary>
    // 客户端事件上报回复
    // </summary>
    private void OnClientReport(ClientReport2Client e, object[] args)
    {
        if (isSend && sendMsg.id== e.id)//正在发送的消息
        {
            isSend = false;//发送状态置为false
            cacheMessage.Remove(sendMsg);//缓存中移除已经上报的消息
            sendMsg = null;

            if(cacheMessage.Count > 0)
            {
                OnApplicationUpdate();
            }
            else
            {
                SaveRecord();
            }
        }
    }

    /// <summary>
    /// 登录事件
    /// </summary>
    /// <param name="msg">登录返回参数</param>
    void OnUserLogin(UserLogin2Client msg)
    {
        if (msg.code == 0)
        {
            if(msg.reloginState)
            {
                return;
            }
            recordManager = new SaveRecordManager();
            recordManager.SetCustomDirectory(msg.user.userID);
            List<ClientReport2Server> list = recordManager.GetRecord<List<ClientReport2Server>>(recordFileName, recordKey, new List<ClientReport2Server>());
            List<ClientReport2Server> newData = new List<ClientReport2Server>();
            if (cacheMessage.Count > 0)
            {
                foreach (var item in list)
                {
                    bool _has = false;
                    foreach (var _value in cacheMessage)
                    {
                        if (_value.id == item.id)
                        {
                            _has = true;
                        }
                    }
                    if (!_has)
                    {
                        newData.Add(item);
                    }
                }
                cacheMessage.AddRange(newData);
            }else
            {
                cacheMessage = list;
            }
            
            Debug.Log("recordManager.GetRecord：" + cacheMessage.Count);
        }
    }
    private void SaveRecord()
    {
        if (recordManager != null)
        {
            recordManager.SaveRecord(recordFileName, recordKey, cacheMessage);
        }
    }

    private void OnNetConnectStateChange(NetConnectState state, EDisconnectInfo info)
    {
        if(state == NetConnectState.Disconnect)
        {
            SaveRecord();
        }
    }

    private void OnApplicationUpdate()
    {
        if (NetClientManager.IsConnect && LoginGameController.IsLogin && cacheMessage.Count > 0)
        {
            if (!isSend)
            {
                ClientReport2Server eventData = cacheMessage[0];
                sendMsg = eventData;
                isSend = true;
                sendTimeout = 2.5f;
            }
            else
            {
                if (sendTimeout > 0)
                {
                    sendTimeout -= Time.deltaTime;
                    return;
                }
                sendTimeout = 2.5f;
            }
            NetClientManager.SendMessage(sendMsg);
        }
    }

    private void OnDestroy()
    {
        if (recordManager != null)
        {
            recordManager.SaveRecord(recordFileName, recordKey, cacheMessage);
            Debug.Log("保存==》");
        }
    }
    /// <summary>
    /// 事件上报接口
    /// </summary>
    /// <param name="eventID">事件ID</param>
    /// <param name="data">玩家自定义数据</param>
    public override void Log(string eventID, Dictionary<string, string> data)
    {
        ClientReport2Server eventData = new ClientReport2Server();
        eventData.id = Guid.NewGuid().ToString();
        eventData.eventName = eventID;
        eventData.paramDatas = data;
        cacheMessage.Add(eventData);
        if (!NetClientManager.IsConnect || !LoginGameController.IsLogin)
        {
            SaveRecord();
        }
    }


    #endregion

    public override void Init()
    {
        ApplicationManager.s_OnDestroy += OnDestroy;
        ApplicationManager.s_OnApplicationUpdate += OnApplicationUpdate;
        NetClientManager.NetManager.OnNetConnectStateChange += OnNetConnectStateChange;
        LoginGameController.OnUserLogin += OnUserLogin;
        LoginGameController.OnUserLogout += OnUserLogout;
        GlobalEvent.AddTypeEvent<ClientReport2Client>(OnClientReport);
    }
}
