// Stand-in for ClientReport2Server and ClientReport2Client (MyUnityFrameWork, the game's customised fork): an event report sent to the game server and the server's receipt for it.
using System.Collections.Generic;

public class ClientReport2Server
{
    public string id;
    public string eventName;
    public Dictionary<string, string> paramDatas;
}

public class ClientReport2Client : CodeMessageBase
{
    /// <summary>
    /// The id of the report received.
    /// </summary>
    public string id;

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
