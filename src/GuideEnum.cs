/// <summary>
/// Kind of guide; LevelGuide_OneTimes and ModuleGuide are reported to the server when done.
/// </summary>
public enum GuideType
{
    Level,
    LevelGuide,
    LevelGuide_OneTimes,
    ModuleGuide,
    CommonGuide
}

/// <summary>
/// What the guide window shows.
/// </summary>
public enum GuideShowType
{
    None,
    TypeWriterText,
    HighLightBtn,
    ShowDrag,
    WaitAI
}

/// <summary>
/// What ends a guide step.
/// </summary>
public enum GuideEndType
{
    Touch,
    TextPlayOver,
    ClickHighLightBtn,
    Wait
}
