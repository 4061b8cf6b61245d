/*
 * Module wrapper that exposes the network options as editable fields and drives NetClientManager
 * through the module lifecycle. OnInit passes the flags to Init, OnUpdate pumps the client each
 * frame with the frame delta, and OnDestroy stops it. In Developing mode, OnGUIUpdate draws the
 * ping and, optionally, the traffic statistics.
 */
using SimpleNetCore;
using UnityEngine;
/// <summary>
/// 网络模块
/// </summary>
public class NetworkModuleAdapter : LibraryModuleBase
{
    [ShowGUIName("开启网络模块Log")]
    public bool openNetworkLog = true;

    [ShowGUIName("加密")]
    public bool enableEncryption = false;
    [ShowGUIName("Ping")]
    public bool enablePing = false;
    [ShowGUIName("网络数据统计")]
    public bool enableStatistics = false;
    [ShowGUIName("网络数据统计GUI", "只有在enablePing=true,Developing模式下起作用")]
    public bool enableStatisticsGUI = false;

    [ShowGUIName("压缩")]
    public bool enableCompress = false;
    [ShowGUIName("压缩方式")]
    public string compressType = "gzip";

    [ShowGUIName("自动重连")]
    public bool autoReconnect = false;


    public override void OnInit()
    {
        // Set before Init so the flag is already in place when sending and receiving start.
        NetClientManager.openNetworkLog = this.openNetworkLog;
        NetClientManager.Init(enableEncryption, enablePing, enableStatistics, enableCompress, compressType, autoReconnect);
    }

    public override void OnUpdate()
    {
        NetClientManager.Update(Time.deltaTime);
    }

    public override void OnDestroy()
    {
        NetClientManager.Stop();
    }

    public override void OnGUIUpdate()
    {
        if (ApplicationManager.Instance.m_AppMode == AppMode.Developing)
        {

            if (enablePing)
            {
                GUIStyle guiStyle = new GUIStyle("Box");
                guiStyle.fontSize = 25;//字体大点
                guiStyle.richText = true;//富文本
                guiStyle.alignment = TextAnchor.UpperLeft;//说明放在左上角
                GUILayout.Box("Ping : " + NetClientManager.GetPing(), guiStyle);
            }

            // Drawn only when both enableStatistics and enableStatisticsGUI are true.
            if (enableStatistics && enableStatisticsGUI)
            {
                // Before Init there is no client, so the statistics box is skipped while the ping
                // box above still shows 0.
                if (NetClientManager.NetManager == null)
                {
                    return;
                }

                GUIStyle guiStyle = new GUIStyle("Box");
                guiStyle.fontSize = 25;//字体大点
                guiStyle.richText = true;//富文本
                guiStyle.alignment = TextAnchor.UpperLeft;//说明放在左上角
                ClientNetStatistics statistics = NetClientManager.NetManager.Statistics;
                GUILayout.Box("NetStatistics : \n" + statistics.ToString(), guiStyle);//画出来
            }
        }
    }
}
