/// <summary>
/// Empty base type that marks the classes GameArchiveManager loads from and saves to JSON archive
/// files.
/// </summary>
public abstract class GameArchiveDataBase
{
    
}
