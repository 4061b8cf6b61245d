/*
 * Builds the data record for a map decoration. The base constructor stores the ids and transform,
 * then the unit is tagged Decorate and its CFG_Decorate row is looked up by staticId.
 */
using UnityEngine;


//地图配饰单位的数据类
public class DecorateInfo : GameUnitInfo
{
	#region 字段
	//此单位的静态数据
	public CFG_Decorate staticData;
	#endregion

	#region 构造函数
	public DecorateInfo(int uniqueId, int staticId, UnitComponent_Transform tran) : base(uniqueId, staticId, tran)
	{
		unitType = GameUnitType.Decorate;

		Init();
	}
	private void Init()
	{
		InitField();
		InitComponent();
	}
	private void InitField()
	{
		staticData = SuperConfig.ConfigDataBase<CFG_Decorate>.Get(staticId);
	}
	private void InitComponent()
	{

	}
	#endregion
}
