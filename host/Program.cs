using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GlobalDefine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads the first one and runs frames; standard input stands in
/// for the touch screen and the display.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--debug")
            {
                Scenes.debugMod = true;
            }
            else if (args[i] == "--data" && i + 1 < args.Length)
            {
                Application.persistentDataPath = args[++i];
            }
        }
        // --fakead: the game's own fake ad (FakeAdWindow) instead of the ad SDK, as AppCenter.fakeAd does.
        AppCenter.GetInstance().fakeAd = Array.IndexOf(args, "--fakead") >= 0;
        Scenes.Register();
        Scenes.Start();

        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                break;
            }
            Console.Write(Commands.Run(line));
        }
        return 0;
    }
}

/// <summary>
/// The host's commands: wait, click, type, drag, screen, away. Each answers with the text it prints.
/// </summary>
public static class Commands
{
    public static string Run(string line)
    {
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "wait":
                EngineLoop.Run(Number(parts[1]));
                return "";
            case "click":
                return Click(parts[1]);
            case "type":
                string[] typed = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                return Type(typed[1], typed.Length > 2 ? typed[2] : "");
            case "drag":
                Drag(new Vector3(Number(parts[1]), Number(parts[2])), new Vector3(Number(parts[3]), Number(parts[4])));
                return "";
            case "screen":
                return Screen();
            case "away":
                EngineLoop.SpendInBackground(AwaySeconds(parts[1]));
                EngineLoop.Frame();
                return "";
            default:
                return "unknown command: " + parts[0] + "\n";
        }
    }

    /// <summary>
    /// Presses the active, interactable Button named NAME (or whose path ends with NAME) in the
    /// open windows, the newest window first.
    /// </summary>
    public static string Click(string name)
    {
        Button button = Find<Button>(name, b => b.interactable);
        if (button == null)
        {
            return "no button " + name + "\n";
        }
        Deliver(button.onClick.Invoke);
        return "";
    }

    /// <summary>
    /// Sets an InputField's text, or a Slider's value (a number, e.g. 0.3).
    /// </summary>
    public static string Type(string name, string text)
    {
        InputField field = Find<InputField>(name, f => f.interactable);
        if (field == null)
        {
            Slider slider = Find<Slider>(name, s => s.interactable);
            if (slider == null)
            {
                return "no input field " + name + "\n";
            }
            slider.value = Number(text);
            EngineLoop.Frame();
            return "";
        }
        Deliver(() =>
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        });
        return "";
    }

    /// <summary>
    /// Runs a touch's handlers, then a frame. As Unity's event system does, an exception from a
    /// handler is logged and the program goes on.
    /// </summary>
    static void Deliver(Action handlers)
    {
        try
        {
            handlers();
        }
        catch (Exception e)
        {
            EngineLoop.ReportException(e);
        }
        EngineLoop.Frame();
    }

    /// <summary>
    /// A finger down at the first screen point, moved to the second over a few frames, lifted.
    /// </summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        const int steps = 10;
        Input.SetMouse(from, true);
        EngineLoop.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Input.SetMouse(Vector3.Lerp(from, to, (float)i / steps), true);
            EngineLoop.Frame();
        }
        Input.SetMouse(to, false);
        EngineLoop.Frame();
    }

    /// <summary>
    /// Each open window with its active texts and its active, interactable buttons. A name that
    /// several texts or buttons of the window share (shown or not) is given with as much of its
    /// path as tells it apart, e.g. level1/btnThis: the name click takes.
    /// </summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UIWindowBase window in UIManager.GetOpenWindows())
        {
            sb.AppendLine("[" + window.GetType().Name + "]");
            foreach (Text text in window.GetComponentsInChildren<Text>())
            {
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                {
                    sb.AppendLine("  " + Name(text, window) + ": " + text.text.Replace("\n", " / "));
                }
            }
            List<string> buttons = window.GetComponentsInChildren<Button>()
                .Where(b => b.isActiveAndEnabled && b.interactable).Select(b => Name(b, window)).ToList();
            if (buttons.Count > 0)
            {
                sb.AppendLine("  buttons: " + string.Join(" ", buttons));
            }
        }
        Field(sb);
        return sb.ToString();
    }

    /// <summary>
    /// During a main-line level or an editor test play, the marbles on the field as the screen
    /// shows them: yours by their select_N slot, then the other side's, at their screen pixel.
    /// During a mini game likewise: circle and wall the marbles of both sides, jump your marble,
    /// each pad (by its jump index) and the exit once it is laid.
    /// </summary>
    static void Field(StringBuilder sb)
    {
        GamePlayModelBase model = GamePlayCenter.GetInstance().GamePlayModel;
        GamePlayType type = LittleGameSceneCtrl.Instance != null ? GamePlayCenter.GetInstance().CurrGamePlayType : GamePlayType.PVE;
        if (Camera.main == null)
        {
            return;
        }
        if ((type == GamePlayType.Circle || type == GamePlayType.CircleLevel) && CirclePlayModel.GetInstance().componentPlayerInfo != null)
        {
            Marbles(sb, CirclePlayModel.GetInstance().componentPlayerInfo, CirclePlayModel.GetInstance().componentLevelUnit);
        }
        else if ((type == GamePlayType.Wall || type == GamePlayType.WallLevel) && WallPlayModel.GetInstance().componentPlayerInfo != null)
        {
            Marbles(sb, WallPlayModel.GetInstance().componentPlayerInfo, WallPlayModel.GetInstance().componentLevelUnit);
        }
        else if ((type == GamePlayType.Jump || type == GamePlayType.JumpLevel) && JumpPlayModel.GetInstance().componentLevelUnit != null)
        {
            JumpPlayModel jump = JumpPlayModel.GetInstance();
            int pad = JumpPlayCtrl.GetInstance().SafeMapId, exit = GamePlayCenter.GetInstance().JumpRegionLevel.exitMap;
            sb.AppendLine("[field]");
            sb.AppendLine("  me 1: " + (jump.PlayerMarble == null ? "out" : Pixel(jump.PlayerMarble.unitInfo.componentTransform.CurrPos)));
            foreach (MapPartCtrl part in jump.componentLevelUnit.TotalGameUnitCtrl.Values.OfType<MapPartCtrl>()
                .Where(p => p.unitInfo.staticId == pad || p.unitInfo.staticId == exit).OrderBy(p => p.unitInfo.JumpIndex))
            {
                sb.AppendLine("  " + (part.unitInfo.staticId == pad ? "pad " + part.unitInfo.JumpIndex : "exit") + ": " + Pixel(part.unitInfo.componentTransform.CurrPos));
            }
        }
        else if ((PVEPlaySceneCtrl.Instance != null || LevelEditorSceneCtrl.Instance != null) && model != null && model.componentPlayerInfo != null
            && model.componentPlayerInfo.Count >= 2)
        {
            Marbles(sb, new List<PlayComponent_PlayerInfo> { model.SelfPlayer, model.OtherPlayer }, model.componentLevelUnit);
        }
    }

    /// <summary>
    /// Each marble of the players (the first is yours), or out; a marble not yet on the field (a
    /// mini game lays one at a time) is left out.
    /// </summary>
    static void Marbles(StringBuilder sb, List<PlayComponent_PlayerInfo> players, PlayComponent_LevelUnit units)
    {
        sb.AppendLine("[field]");
        foreach (PlayComponent_PlayerInfo player in players)
        {
            for (int i = 0; i < player.TotalMarbles.Count; i++)
            {
                MarbleInfo marble = player.TotalMarbles[i];
                GameUnitInfo unit = units.GetFromGameUnitInfoDic(marble.uniqueId);
                string at = "out";
                if (marble.currState != MarbleState.Out && marble.currState != MarbleState.Die)
                {
                    if (unit == null)
                    {
                        continue;
                    }
                    at = Pixel(unit.componentTransform.CurrPos);
                }
                sb.AppendLine("  " + (player == players[0] ? "me" : "other") + " " + (i + 1) + ": " + at);
            }
        }
    }

    static string Pixel(Vector3 world)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        return Mathf.RoundToInt(point.x) + " " + Mathf.RoundToInt(point.y);
    }

    /// <summary>
    /// The item's name, lengthened by its parents' names while another of its kind in the window
    /// (shown or not) ends the same.
    /// </summary>
    static string Name<T>(T item, UIWindowBase window) where T : Component
    {
        List<string> others = window.GetComponentsInChildren<T>(true).Where(o => o != item)
            .Select(o => Path(o.transform, window.transform)).ToList();
        string[] parts = Path(item.transform, window.transform).Substring(1).Split('/');
        string name = parts[parts.Length - 1];
        for (int n = parts.Length - 2; n >= 0 && others.Any(p => p.EndsWith("/" + name)); n--)
        {
            name = parts[n] + "/" + name;
        }
        return name;
    }

    /// <summary>
    /// The newest window first; in a window the topmost match (drawn last, so it takes the touch
    /// where several overlap, as a guide's highlighted button over its full-screen button).
    /// </summary>
    static T Find<T>(string name, Func<T, bool> usable) where T : Selectable
    {
        List<UIWindowBase> windows = UIManager.GetOpenWindows();
        for (int i = windows.Count - 1; i >= 0; i--)
        {
            foreach (T item in Enumerable.Reverse(windows[i].GetComponentsInChildren<T>()))
            {
                if (item.isActiveAndEnabled && usable(item) && (item.name == name || Path(item.transform, windows[i].transform).EndsWith("/" + name)))
                {
                    return item;
                }
            }
        }
        return null;
    }

    static string Path(Transform item, Transform root)
    {
        string path = item.name;
        for (Transform t = item.parent; t != null && t != root; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return "/" + path;
    }

    /// <summary>
    /// S seconds, or HH:MM: until the game's clock (AppTimeModel) next reads that time of day (and
    /// one second more, so the clock is past the minute's start).
    /// </summary>
    static float AwaySeconds(string s)
    {
        if (!s.Contains(":"))
        {
            return Number(s);
        }
        DateTime now = AppTimeModel.GetInstance().CurrTime;
        DateTime target = now.Date + TimeSpan.Parse(s, CultureInfo.InvariantCulture);
        if (target <= now)
        {
            target = target.AddDays(1);
        }
        return (float)(target - now).TotalSeconds + 1f;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
