/// <summary>
/// Kind of guide; LevelGuide_OneTimes and ModuleGuide are reported to the server when done.
/// Level and LevelGuide are one kind: the level guides keep the default Level and chain on the step
/// that ending a LevelGuide records.
/// </summary>
public enum GuideType
{
    Level,
    LevelGuide = Level,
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
