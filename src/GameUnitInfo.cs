/*
 * Common data record for every map unit: it holds the unique id, the config-table id, the unit
 * type, a road-blocking flag and the transform component. Subclasses set the type and the blocking
 * flag after this constructor has run.
 */
using UnityEngine;


//游戏单位的数据类
public abstract class GameUnitInfo
{
	#region 字段
	public int uniqueId;
	public int staticId;
	public GameUnitType unitType;
	//是否会阻碍道路
	public bool willBlockWay;
	//此单位的transform数据
	public UnitComponent_Transform componentTransform;
	#endregion

	#region 构造函数
	/// <summary>
	/// 单位数据类构造函数，初始化各个字段数据
	/// </summary>
	/// <param name="uniqueId">此单位的唯一id</param>
	/// <param name="staticId">此单位在对应配置表内的id</param>
	/// <param name="tran">此单位的transform信息</param>
	public GameUnitInfo(int uniqueId, int staticId, UnitComponent_Transform tran)
	{
		this.uniqueId = uniqueId;
		this.staticId = staticId;
		componentTransform = tran;
	}
	#endregion

	#region 实现getter&setter
	//此单位在跳跃玩法中的Index
	public int JumpIndex { get; private set; }
	public void SetJumpIndex(int index)
	{
		JumpIndex = index;
	}
	/// <summary>
	/// Replaces the position outright (isSet true), so the transform's position listeners receive
	/// the new absolute value.
	/// </summary>
	public void ChangeCurrPos(Vector3 pos)
	{
		componentTransform.ChangeCurrPos(pos, true);
	}
	#endregion
}
