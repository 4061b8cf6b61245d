// Stand-in for SimpleNetCore.NetConfiguration and ClientConfiguration (SimpleNet): the parts and options a network manager is built from.
namespace SimpleNetCore
{
    /// <summary>
    /// The options are kept; since no connection is ever made, encryption, compression, ping and
    /// reconnect never come into play.
    /// </summary>
    public class NetConfiguration
    {
        public ByteOrder byteOrder { get; private set; }

        internal INetworkTransport transport;
        internal INetMsgSerializer serializer;
        internal IMessageHandler messageHandler;
        internal bool useEncryption;
        internal string compressTypeName;
        internal bool useStatistics;

        protected NetConfiguration(INetworkTransport transport, INetMsgSerializer serializer, IMessageHandler messageHandler)
        {
            byteOrder = ByteOrder.LittleEndian;
            this.transport = transport;
            this.serializer = serializer;
            this.messageHandler = messageHandler;
        }

        public NetConfiguration EnableEncryption()
        {
            useEncryption = true;
            return this;
        }

        public NetConfiguration SetMsgCompress(string compressTypeName)
        {
            this.compressTypeName = compressTypeName;
            return this;
        }

        public NetConfiguration EnableStatistics()
        {
            useStatistics = true;
            return this;
        }
    }

    public class ClientConfiguration : NetConfiguration
    {
        internal bool usePing;
        internal bool useReconnect;

        private ClientConfiguration(INetworkTransport transport, INetMsgSerializer serializer, IMessageHandler messageHandler)
            : base(transport, serializer, messageHandler)
        {
        }

        public static ClientConfiguration NewDefaultConfiguration(INetworkTransport transport, INetMsgSerializer serializer, IMessageHandler messageHandler)
        {
            return new ClientConfiguration(transport, serializer, messageHandler);
        }

        public NetConfiguration EnablePing()
        {
            usePing = true;
            return this;
        }

        public NetConfiguration EnableReconnect()
        {
            useReconnect = true;
            return this;
        }
    }
}
