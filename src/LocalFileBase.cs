/// <summary>
/// Empty abstract base type with no members for derived classes to share.
/// </summary>
public abstract class LocalFileBase
{
}
