/*
 * Data record for a map tile. After base setup it tags the unit as MapPart and loads its
 * CFG_MapPart row by staticId. Later it can be marked as a hole-side tile and given a side
 * distance.
 */
using UnityEngine;


//地图块的数据类
public class MapPartInfo : GameUnitInfo
{
	#region 构造函数
	/// <summary>
	/// 地图块构造函数，初始化各个字段数据
	/// </summary>
	///<param name="uniqueId">此地图快的唯一Id</param>
	/// <param name="staticId">此地图块在配置表内id</param>
	/// <param name="tran">此地图块的transform信息</param>
	public MapPartInfo(int uniqueId, int staticId, UnitComponent_Transform tran) : base(uniqueId, staticId, tran)
	{
		unitType = GameUnitType.MapPart;

		Init();
	}
	private void Init()
	{
		InitField();
		InitComponent();
	}
	private void InitField()
	{
		staticData = SuperConfig.ConfigDataBase<CFG_MapPart>.Get(staticId);
	}
	private void InitComponent()
	{

	}
	#endregion

	#region 实现getter&setter
	//此地图块的静态数据
	public CFG_MapPart staticData;
	//是否是洞口侧边地图块
	public bool IsHoleSide { get; private set; }
	public float SideDis { get; private set; }
	/// <summary>
	/// Marking a tile as hole side also makes it block the way, and nothing here clears either flag
	/// again.
	/// </summary>
	public void SetIsHoleSide()
	{
		IsHoleSide = true;
		willBlockWay = true;
	}
	public void SetSideDis(float value)
	{
		SideDis = value;
	}
	#endregion
}
