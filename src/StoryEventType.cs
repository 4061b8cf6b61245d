/// <summary>
/// Lists story event kinds. None comes first, at 0, so a default-initialised value reads None.
/// </summary>
public enum StoryEventType
{
    None,
    GetResource,
}
