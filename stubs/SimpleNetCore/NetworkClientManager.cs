// Stand-in for SimpleNetCore.NetworkCommon and NetworkClientManager (SimpleNet): the client connection; connecting fails (Connecting, then Disconnected) and nothing is sent.
using System;

namespace SimpleNetCore
{
    public abstract class NetworkCommon
    {
        protected readonly NetConfiguration configuration;
        protected bool isStarted;

        protected NetworkCommon(NetConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Nothing arrives: the transport never has a connection to read from.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        public void Stop()
        {
            OnStop();
            isStarted = false;
        }

        protected abstract void OnStop();
    }

    public class NetworkClientManager : NetworkCommon
    {
        public Action<NetConnectState, EDisconnectInfo> OnNetConnectStateChange;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Round trip in milliseconds; 0 while no connection has been made.
        /// </summary>
        public int Ping { get; private set; }

        public ClientNetStatistics Statistics { get; private set; }

        public NetworkClientManager(ClientConfiguration configuration) : base(configuration)
        {
            Statistics = new ClientNetStatistics();
        }

        /// <summary>
        /// Gets the serializer ready (its Init).
        /// </summary>
        public void Start()
        {
            configuration.serializer.Init(configuration);
            isStarted = true;
        }

        /// <summary>
        /// Reports Connecting, asks the transport, and when it cannot connect reports Disconnected
        /// with reason ConnectionFailed and returns false.
        /// </summary>
        public bool Connect(string networkAddress, int networkPort)
        {
            if (!isStarted)
            {
                LogError("Connect before Start");
                return false;
            }
            ChangeState(NetConnectState.Connecting, new EDisconnectInfo());
            if (!configuration.transport.Connect(networkAddress, networkPort))
            {
                IsConnected = false;
                ChangeState(NetConnectState.Disconnected, new EDisconnectInfo { Reason = EDisconnectReason.ConnectionFailed });
                return false;
            }
            IsConnected = true;
            ChangeState(NetConnectState.Connected, new EDisconnectInfo());
            return true;
        }

        public void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            configuration.transport.Disconnect();
            IsConnected = false;
            ChangeState(NetConnectState.Disconnected, new EDisconnectInfo { Reason = EDisconnectReason.DisconnectPeerCalled });
        }

        /// <summary>
        /// False when there is no connection or the transport could not send.
        /// </summary>
        public bool Send<T>(T messageData)
        {
            bool isSent = false;
            if (!IsConnected)
            {
                LogError("Send " + typeof(T).Name + " failed: not connected");
            }
            else
            {
                INetMsgSerializer serializer = configuration.serializer;
                byte[] packet = serializer.Serialize(serializer.GetMsgType(messageData), messageData);
                isSent = configuration.transport.Send(packet);
                if (isSent && configuration.useStatistics)
                {
                    Statistics.sentPackets++;
                    Statistics.sentBytes += packet.Length;
                }
            }
            if (!isSent && configuration.useStatistics)
            {
                Statistics.failedSends++;
            }
            return isSent;
        }

        protected override void OnStop()
        {
            Disconnect();
        }

        private void ChangeState(NetConnectState state, EDisconnectInfo info)
        {
            if (OnNetConnectStateChange != null)
            {
                OnNetConnectStateChange(state, info);
            }
        }

        private static void LogError(string message)
        {
            if (NetDebug.LogError != null)
            {
                NetDebug.LogError(message);
            }
        }
    }
}
