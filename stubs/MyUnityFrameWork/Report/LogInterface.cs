// Stand-in for LogInterface (MyUnityFrameWork, the game's customised fork): the base of an analytics SDK class; a kind of report it does not override is ignored.
using System.Collections.Generic;

public abstract class LogInterface : SDKInterfaceBase
{
    public virtual void Log(string eventID, Dictionary<string, string> data)
    {
    }

    public virtual void LogLogin(string accountID, Dictionary<string, string> data)
    {
    }

    public virtual void LogPay(string orderID, string goodsID, int count, float price, string currency, string payment)
    {
    }

    public virtual void LogAD(string ad_id, string name, bool result, string cause)
    {
    }
}
