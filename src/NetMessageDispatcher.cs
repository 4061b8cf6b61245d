/*
 * Entry point for every decoded message. It logs the message, forwards its type and body as an
 * input network event, then lets the message dispatch itself.
 */
using SimpleNetCore;
using System.Collections.Generic;
using UnityEngine;

public class NetMessageDispatcher : IMessageHandler
{
    /// <summary>
    /// 异常码消息
    /// </summary>
    public const string ErrorCodeMessage = "ErrorCodeMessage";

    protected readonly Dictionary<object, MessageHandlerDelegate> messageHandlers = new Dictionary<object, MessageHandlerDelegate>();

    protected readonly Dictionary<object, MessageHandlerDelegate> noLoginMessageHandlers = new Dictionary<object, MessageHandlerDelegate>();

    public NetMessageDispatcher(bool isServer) : base(isServer)
    {
    }

    /// <summary> 消息入口
    /// </summary>
    /// <param name="session"></param>
    /// <param name="msgType"></param>
    /// <param name="msgData"></param>
    public override void DispatchMessage(Session session, object msgType, object msgData)
    {
        if (Debug.unityLogger.logEnabled && NetClientManager.openNetworkLog)
        {
            Debug.Log("<color=#008000ff>" + $"Receive [{msgType}] :{JsonUtils.ToJson(msgData)}" + "</color>");
        }

        // Listeners read the type under key MT and the message object under Content.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("MT", msgType);
        param.Add("Content", msgData);
        InputNetworkEventProxy.DispatchMessageEvent(msgType.ToString(), param);
        // The body must implement MessageClassInterface or the cast throws; the serializer only
        // builds such types.
        MessageClassInterface message = (MessageClassInterface)msgData;
        message.DispatchMessage();
        // An error-code message fires the global ErrorCodeMessage event after its own dispatch, so
        // both kinds of listener receive the same object.
        if (message is CodeMessageBase)
        {
            var codeM = (CodeMessageBase)message;
            GlobalEvent.DispatchEvent(NetMessageDispatcher.ErrorCodeMessage, codeM);
        }
    }
}
