// Stand-in for SimpleNetCore.NetConnectState, EDisconnectInfo and EDisconnectReason (SimpleNet): the connection states and why a connection ended.
namespace SimpleNetCore
{
    public enum NetConnectState
    {
        Connecting = 0,
        Connected = 1,
        Disconnected = 2,
        /// <summary>The older name of Disconnected, which ClientReportClass still uses.</summary>
        Disconnect = Disconnected,
    }

    public enum EDisconnectReason
    {
        ConnectionFailed,
        DisconnectPeerCalled,
    }

    public struct EDisconnectInfo
    {
        public EDisconnectReason Reason;
    }
}
