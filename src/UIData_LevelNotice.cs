/// <summary>
/// Window data for the level notice, carrying the CFG_LevelNotice id to show.
/// </summary>
public class UIData_LevelNotice : UIDataBase
{
	public int id;
}
