// Stand-in for SimpleNetCore.INetMsgSerializer (SimpleNet): turns messages into packet bytes and back.
namespace SimpleNetCore
{
    public interface INetMsgSerializer
    {
        void Init(NetConfiguration configuration);

        object GetMsgType(object data);

        byte[] Serialize(object msgType, object data);

        object Deserialize(byte[] datas, out object msgType);
    }
}
