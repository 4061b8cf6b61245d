/*
 * Holds an obstacle's config row plus its life and move components. A marble hit and a timed tick
 * can each deal 1 damage when beAtkType allows it, and marble hits are rate-limited by a global
 * interval; a zero hp report raises onDie. The set of standing map parts is recomputed on each
 * add, remove or ignore change, and the chosen part's friction is pushed into the move component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//阻碍物单位的数据类
public class ObstacleInfo : GameUnitInfo
{
	#region 字段
	//此单位的静态数据
	public CFG_Obstacle staticData;
	//此单位的生命组件
	public UnitComponent_Life componentLife;
	//此单位的移动组件
	public UnitComponent_UnitMove componetMove;
	#endregion

	#region 构造函数
	public ObstacleInfo(int uniqueId, int staticId, UnitComponent_Transform tran) : base(uniqueId, staticId, tran)
	{
		willBlockWay = true;
		unitType = GameUnitType.Obstacle;

		Init();
	}
	/// <summary>
	/// Components read staticData, and the hp listener needs componentLife to exist, so this order
	/// is required.
	/// </summary>
	private void Init()
	{
		InitField();
		InitComponent();

		RegisteredEvent();
	}
	private void InitField()
	{
		staticData = SuperConfig.ConfigDataBase<CFG_Obstacle>.Get(staticId);
		// Any maxHp other than 99 makes the unit damageable, and a positive weight makes it
		// movable.
		LifeAble = staticData.maxHp != 99;
		MoveAble = staticData.weight > 0;
	}
	private void InitComponent()
	{
		// Both components are created even when LifeAble or MoveAble is false, so the friction
		// update has a move component to write to.
		componentLife = new UnitComponent_Life(staticData.maxHp);
		componetMove = new UnitComponent_UnitMove(staticData.weight, staticData.mapFictionRate);
	}
	private void RegisteredEvent()
	{
		if (LifeAble)
			componentLife.onChangeCurrHp += CheckCurrHp;
	}
	private void UnregisteredEvent()
	{
		if (LifeAble)
			componentLife.onChangeCurrHp -= CheckCurrHp;
	}
	#endregion

	#region 实现getter&setter
	public bool LifeAble { get; private set; }
	public bool MoveAble { get; private set; }
	public bool CanBeAtk { get { return LifeAble && componentLife.CurrHp > 0; } }
	public Action<GameUnitInfo, Vector3, float> onBeHit;
	public Action onDie;
	private float BeHitInterval { get { return SingletonInstance<AppCenter>.GetInstance().config.beHitInterval; } }
	/// <summary>
	/// -1 means no hit has been timed yet, so the first hit skips the interval check.
	/// </summary>
	private float lastBeAtkTime = -1f;
	//弹珠打到我就会调用我的这个方法
	/// <summary>
	/// 此单位被弹珠击打时调用此方法进行受击
	/// </summary>
	/// <param name="unit">打到此单位的弹珠或其他物体</param>
	/// <param name="point">碰撞点</param>
	/// <param name="moveSpeed">打到此单位物体的速度</param>
	public void BeHitByMarble(GameUnitInfo unit, Vector3 point, float moveSpeed)
	{
		// Listeners hear about every hit, including hits on undamageable units and hits inside the
		// interval.
		onBeHit?.Invoke(unit, point, moveSpeed);
		if (CanBeAtk)
		{
			//受击时间间隔
			if (lastBeAtkTime >= 0 && (Time.realtimeSinceStartup - lastBeAtkTime) <= BeHitInterval)
				return;
			// The timestamp is updated even when beAtkType rules out marble damage. Example: with
			// beHitInterval 0.5, hits at 10.0 and 10.3 seconds deal at most one point, and the
			// second hit only raises onBeHit.
			lastBeAtkTime = Time.realtimeSinceStartup;
			//如果设置了受到弹珠击打伤害
			if (staticData.beAtkType == 0 || staticData.beAtkType == 2)
				BeAtk(1);
		}
	}
	/// <summary>
	/// 按时间受到1点伤害
	/// </summary>
	public void BeAtkByTime()
	{
		if (CanBeAtk)
		{
			//如果设置了受到自身移动火焰伤害
			if (staticData.beAtkType == 1 || staticData.beAtkType == 2)
				BeAtk(1);
		}
	}
	private void BeAtk(int value)
	{
		componentLife.ChangeCurrHp(0 - value, false);
	}
	private void CheckCurrHp(int value)
	{
		// Only a reported value of exactly 0 ends the unit, and Die itself just raises onDie.
		if (LifeAble && value == 0)
			Die();
	}
	public void Die()
	{
		onDie?.Invoke();
	}
	public event Action<int> onEnterHole;
	//敌人进入洞口会调用我的此方法
	public void EnterHole(int holeId)
	{
		onEnterHole?.Invoke(holeId);
	}
	public Dictionary<int, MapPartDetail> standMapPartDic = new Dictionary<int, MapPartDetail>();
	public MapPartDetail CurrMapPart { get; private set; }
	public MapPartDetail FirctionMapPart { get; private set; }
	//添加地图块到站立地图块集合
	public void AddToStandMapPartDic(MapPartDetail map)
	{
		// Entries are keyed by owner id, so a part whose owner is already present replaces that
		// entry.
		if (standMapPartDic.ContainsKey(map.owner))
			standMapPartDic[map.owner] = map;
		else
			standMapPartDic.Add(map.owner, map);
		CheckCurrMapPart();
	}
	//移除地图块从站立地图块集合
	public void RemoveFromStandMapPartDic(int mapId)
	{
		// In jump play, when this unit is the player marble and leaves the part it was told to
		// ignore, the ignore is cleared so that part counts for friction again.
		if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay && uniqueId
			== SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarbleUniqueId && mapId == ignoreFictionMapId)
			ignoreFictionMapId = -1;
		if (standMapPartDic.ContainsKey(mapId))
			standMapPartDic.Remove(mapId);
		CheckCurrMapPart();
	}
	public bool IsStandOnMap(int staticId)
	{
		return GetStandOnMap(staticId) != null;
	}
	public MapPartDetail GetStandOnMap(int staticId)
	{
		foreach (var key in standMapPartDic.Keys)
		{
			if (standMapPartDic[key].mapInfo.staticId == staticId)
				return standMapPartDic[key];
		}
		return null;
	}
	private int ignoreFictionMapId = -1;
	//设置忽略摩擦力地图块
	public void SetIgnoreMap(int id)
	{
		ignoreFictionMapId = id;
		CheckCurrMapPart();
	}
	//检测当前地图块
	private void CheckCurrMapPart()
	{
		// -1 means "none yet". While it is not a key, the first part visited is taken, and after
		// that only a strictly higher layer replaces it, so ties keep the earlier part. Example:
		// parts on layers 1, 3 and 3 give the first layer-3 part.
		int currMapId = -1;
		int firctionMapId = -1;
		foreach (var id in standMapPartDic.Keys)
		{
			if (standMapPartDic.ContainsKey(currMapId))
			{
				if (standMapPartDic[id].mapInfo.staticData.layer > standMapPartDic[currMapId].mapInfo.staticData.layer)
					currMapId = id;
			}
			else
				currMapId = id;
		}
		// The friction part is the highest-layer part other than the ignored one.
		foreach (var id in standMapPartDic.Keys)
		{
			if (id == ignoreFictionMapId)
				continue;
			if (!standMapPartDic.ContainsKey(firctionMapId) || standMapPartDic[id].mapInfo.staticData.layer > standMapPartDic[firctionMapId].mapInfo.staticData.layer)
				firctionMapId = id;
		}
		if (standMapPartDic.ContainsKey(currMapId))
			CurrMapPart = standMapPartDic[currMapId];
		else
			CurrMapPart = null;
		if (standMapPartDic.ContainsKey(firctionMapId))
			FirctionMapPart = standMapPartDic[firctionMapId];
		else
			FirctionMapPart = null;
		AddFirctionToObstacle();
	}
	private void AddFirctionToObstacle()
	{
		// With no friction part, the move component's friction is reset to 0 rather than left as
		// it was.
		if (FirctionMapPart != null)
			componetMove.ChangeMapFirction(FirctionMapPart.mapInfo.staticData.firction, true);
		else
			componetMove.ChangeMapFirction(0f, true);
	}
	#endregion
}
