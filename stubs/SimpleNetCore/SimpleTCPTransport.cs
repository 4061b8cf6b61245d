// Stand-in for SimpleNetCore.INetworkTransport and SimpleTCPTransport (SimpleNet): the TCP transport; no socket is opened, so connecting fails.
using UnityEngine;

namespace SimpleNetCore
{
    public interface INetworkTransport
    {
        /// <summary>
        /// True when the connection is made.
        /// </summary>
        bool Connect(string address, int port);

        void Disconnect();

        /// <summary>
        /// True when the packet went out.
        /// </summary>
        bool Send(byte[] packet);
    }

    public class SimpleTCPTransport : INetworkTransport
    {
        private readonly bool isServer;

        public SimpleTCPTransport(bool isServer)
        {
            this.isServer = isServer;
        }

        public bool Connect(string address, int port)
        {
            Debug.Log("[SimpleNet] cannot connect to " + address + ":" + port + ": no network here");
            return false;
        }

        public void Disconnect()
        {
        }

        public bool Send(byte[] packet)
        {
            return false;
        }
    }
}
