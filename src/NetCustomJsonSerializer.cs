/*
 * Frames each message as two strings: the type name, then its JSON body. Init maps every type
 * implementing MessageClassInterface by its short class name and creates the reader and writer, so
 * it must run before any Serialize or Deserialize. GetMsgType supplies the same short name that is
 * used as the key.
 */
using SimpleNetCore;
using System;
using System.Collections.Generic;
using System.Text;


public class NetCustomJsonSerializer : SimpleNetCore.INetMsgSerializer
{
    private SimpleNetCore.NetDataReader reader;
    private SimpleNetCore.NetDataWriter writer;
    private SimpleNetCore.ByteOrder byteOrder;

    private Dictionary<string, Type> typeDic = new Dictionary<string, Type>();

    public object GetMsgType(object data)
    {
        return data.GetType().Name;
    }

    public object Deserialize(byte[] datas, out object msgType)
    {
        reader.SetSource(datas, 0);
        msgType = reader.GetString();//自解析
        string typeName = msgType.ToString();

        // An unknown name is logged and returns null, and the JSON body is not read.
        if (!typeDic.ContainsKey(typeName))
        {
            SimpleNetCore.NetDebug.LogError($"No msgType:{msgType}");
            return null;
        }
        var protoType = typeDic[typeName];
        string data = reader.GetString();//自解析
        object result = SimpleNetManager.SimpleJsonUtils.FromJson(protoType, data);

        return result;
    }

    public byte[] Serialize(object msgType, object data)
    {
        // The same writer is reused for every message, so it is reset first.
        writer.Reset();
        writer.PutValue(msgType);//自解析
        string json = SimpleNetManager.SimpleJsonUtils.ToJson(data);
        writer.Put(json);//自解析
        return writer.CopyData();
    }

    public void Init(SimpleNetCore.NetConfiguration configuration)
    {
        var list = SimpleNetCore.ReflectionTool.FastGetChildTypes(typeof(MessageClassInterface), true);
        foreach (var item in list)
        {
            // When two types share a short name, the first one found wins.
            if (!typeDic.ContainsKey(item.Name))
            {
                typeDic.Add(item.Name, item);
            }
        }
        byteOrder = configuration.byteOrder;
        reader = new SimpleNetCore.NetDataReader(byteOrder);
        writer = new SimpleNetCore.NetDataWriter(byteOrder);
    }
}
