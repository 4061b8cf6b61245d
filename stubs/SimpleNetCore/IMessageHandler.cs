// Stand-in for SimpleNetCore.IMessageHandler, MessageHandlerDelegate and Session (SimpleNet): where received messages are handed to the game.
namespace SimpleNetCore
{
    /// <summary>
    /// One connection to the other side.
    /// </summary>
    public class Session
    {
    }

    public delegate void MessageHandlerDelegate(Session session, object msgData);

    public abstract class IMessageHandler
    {
        private readonly bool isServer;

        public IMessageHandler(bool isServer)
        {
            this.isServer = isServer;
        }

        public abstract void DispatchMessage(Session session, object msgType, object msgData);
    }
}
