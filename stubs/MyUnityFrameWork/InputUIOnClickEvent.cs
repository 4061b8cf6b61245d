// Stand-in for InputUIOnClickEvent (MyUnityFrameWork, the game's customised fork): the argument of a button click handler.
/// <summary>
/// One click on a window's button: the button's name and the parameter given when the listener was added.
/// </summary>
public class InputUIOnClickEvent
{
    public string buttonName;
    public string parm;

    public InputUIOnClickEvent(string buttonName, string parm)
    {
        this.buttonName = buttonName;
        this.parm = parm;
    }
}
