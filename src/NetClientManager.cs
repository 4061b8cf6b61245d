/*
 * Static front end over the SimpleNet client. Init builds a configuration from feature flags, then
 * creates and starts one shared NetworkClientManager, hooks the input dispatchers and subscribes
 * to connect-state changes. Connect, SendMessage, Update, GetPing and Disconnect all go through
 * that single instance, and most of them do nothing or return defaults until Init has run.
 * Connect-state changes become input status events and reports, with the previous state remembered
 * to decide whether a disconnect is reported. Stop unloads the dispatchers and stops the client.
 */
using LitJson;
using SimpleNetCore;
using System;
using System.Collections.Generic;
using UnityEngine;

//网络客户端管理
public class NetClientManager
{
    /// <summary>
    /// Stays null until Init, and each member that uses it checks it first.
    /// </summary>
    private static NetworkClientManager netManager;

    public static NetworkClientManager NetManager => netManager;

    /// <summary>
    /// NetMessageDispatcher reads this too; sent and received messages are logged only when both
    /// this flag and the Unity logger are enabled.
    /// </summary>
    public static bool openNetworkLog = true;

    /// <summary>
    /// 初始化后执行
    /// </summary>
    public static Action OnInit;

    public static bool IsConnect
    {
        get
        {
            if (netManager == null)
            {
                return false;
            }

            return netManager.IsConnected;
        }
    }

    /// <summary>
    /// Must run before Connect, which throws otherwise. Compression is applied only when it is
    /// enabled and compressType is non-empty.
    /// </summary>
    public static void Init(bool enableEncryption, bool enablePing, bool enableStatistics, bool enableCompress, string compressType, bool autoReconnect)
    {
        //SimpleNet 内部日志输出函数 , 不设置则不会看到日志
        NetDebug.Log = Debug.Log;
        NetDebug.LogError = Debug.LogWarning;
        NetDebug.LogError = Debug.LogError;

        //配置全部SimpleNet配置
        ClientConfiguration configuration = ClientConfiguration.NewDefaultConfiguration(
            new SimpleNetCore.SimpleTCPTransport(false),
            new NetCustomJsonSerializer(),
            new NetMessageDispatcher(false));

        //开启包加密 , 请保证客户端和服务器一致
        if (enableEncryption)
        {
            configuration.EnableEncryption();
        }
        //开启包压缩. 目前只能选择一个压缩模式
        if (enableCompress && !string.IsNullOrEmpty(compressType))
        {
            configuration.SetMsgCompress(compressType);
        }

        //开启ping
        if (enablePing)
        {
            configuration.EnablePing();
        }

        //开启网络传输的流量统计
        if (enableStatistics)
        {
            configuration.EnableStatistics();
        }

        if (autoReconnect)
        {
            configuration.EnableReconnect();
        }

        //用配置创建接口
        netManager = new NetworkClientManager(configuration);
        netManager.Start();

        // OnInit runs after Start, but before the dispatchers are loaded and the state handler is
        // attached.
        if (OnInit != null)
        {
            OnInit();
        }

        InputManager.LoadDispatcher<InputNetworkConnectStatusEvent>();

        InputManager.LoadDispatcher<InputNetworkMessageEvent>();

        netManager.OnNetConnectStateChange += OnNetConnectStateChangeEvent;
    }

    /// <summary>
    /// Holds the previous state and is updated after each callback; it starts as Disconnected.
    /// </summary>
    private static NetConnectState connectState= NetConnectState.Disconnected;
    /// <summary>连接状态描述通知
    /// </summary>
    /// <param name="state"></param>
    private static void OnNetConnectStateChangeEvent(NetConnectState state, EDisconnectInfo info)
    {

        Debug.Log("==>OnNetConnectStateChangeEvent =>:" + state);
        switch (state)
        {
            case NetConnectState.Connecting:
                InputNetworkEventProxy.DispatchStatusEvent(NetworkState.Connecting);
                break;
            case NetConnectState.Connected:
                ReportController.ReportEvent("ConnectToGameServerResult", new Dictionary<string, string> { { "NetConnectState", state.ToString() } });
                InputNetworkEventProxy.DispatchStatusEvent(NetworkState.Connected);
                break;
            // Example: Connecting then Disconnected, a failed attempt, sends ConnectBreak with no
            // report because connectState was Connecting. Connected then Disconnected also reports
            // the disconnect reason.
            case NetConnectState.Disconnected:
                if (connectState == NetConnectState.Connected) {
                    ReportController.ReportEvent("ConnectToGameServerResult", new Dictionary<string, string> { { "NetConnectState", state.ToString() }, { "Reason", info.Reason.ToString() } });
                }
                
                InputNetworkEventProxy.DispatchStatusEvent(NetworkState.ConnectBreak);
                break;
        }
        connectState = state;
    }

    /// <summary>
    /// 连接服务器
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    public static void Connect(string ip, int port)
    {
        // Throws if Init was never called; otherwise it records, logs and reports the address
        // before handing it to the client.
        if (NetManager == null)
        {
            throw new Exception("no SetNetworkServerManager!");
        }
        ApplicationInfoCollecter.AddNetworkStateInfoValue("连接网络", ip + ":" + port);
        Debug.Log("连接网络" + ip + ":" + port);
        ReportController.ReportEvent("ConnectToGameServer", new Dictionary<string, string> { { "IP", ip }, { "Port", port.ToString() } });
        NetManager.Connect(ip, port);
    }

    /// <summary>
    /// 断开网络
    /// </summary>
    public static void Disconnect()
    {
        if (NetManager != null)
        {
            NetManager.Disconnect();
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="data"></param>
    public static void SendMessage<T>(T data)
    {
        // Null data, and any call before Init, is dropped silently, so nothing is sent or logged.
        if (data == null)
        {
            return;
        }

        if (netManager == null)
        {
            return;
        }
        // The JSON here is built only for the log line, so it costs nothing when logging is off.
        if (Debug.unityLogger.logEnabled && openNetworkLog)
        {
            NetDebug.Log.Invoke($"<color=#675700>Send [ {data.GetType().Name} ] :{JsonUtils.ToJson(data)}</color>");
        }
        netManager.Send<T>(data);
    }


    /// <summary>
    /// 帧更新
    /// </summary>
    /// <param name="deltaTime"></param>
    public static void Update(float deltaTime)
    {
        if (netManager != null)
        {
            netManager.Update(deltaTime);
        }
    }

    /// <summary>
    /// 获取连接延迟
    /// </summary>
    /// <returns></returns>
    public static int GetPing()
    {
        if (netManager != null)
        {
            return netManager.Ping;
        }

        // Reports 0 before Init.
        return 0;
    }
    /// <summary>
    /// 停止网络模块
    /// </summary>
    public static void Stop()
    {
        // The dispatchers are unloaded even when Init never created a client.
        InputManager.UnLoadDispatcher<InputNetworkConnectStatusEvent>();

        InputManager.UnLoadDispatcher<InputNetworkMessageEvent>();

        if (NetManager != null)
        {
            NetManager.Stop();
        }
    }

}
