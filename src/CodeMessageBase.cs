/// <summary>
/// Every received subclass is also broadcast as ErrorCodeMessage, whatever its code.
/// </summary>
public abstract class CodeMessageBase : MessageClassInterface
{
    //异常码
    public int code;

    /// <summary>
    /// 异常码描述
    /// </summary>
    public string e;

    
    public abstract void DispatchMessage();
}
