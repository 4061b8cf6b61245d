/// <summary>
/// Hands out increasing int IDs from a static counter; the first call returns 2.
/// </summary>
public static class UniqueIdGener
{
    private static int currId = 1;
    public static int GetUniqueId()
    {
       return ++currId;
    }
}
