/*
 * Attribute that pairs a message id with the C# type its payload is deserialized into.
 */
using System;
namespace FakeServer
{
    /// <summary>
    /// 监听收到S2C请求的类型大小判，用以处理反序列化
    /// </summary>
    public class MessageHandlerAttribute : Attribute
    {
        public ushort msgId;
        public Type msgType;
        public MessageHandlerAttribute(ushort id,Type type)
        {
            msgId = id;
            msgType = type;
        }
    }
}
