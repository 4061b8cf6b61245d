/// <summary>
/// Common base type for the play components; it declares no members.
/// </summary>
public abstract class PlayComponent_Base
{
    
}
