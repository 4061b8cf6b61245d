/*
 * Runtime data for an AI-area game unit: construction sets the unit type and then loads the
 * CFG_AIArea config entry matching the static id.
 */
using UnityEngine;

/// <summary>
/// AI区域运行时数据
/// </summary>
public class AIAreaInfo : GameUnitInfo
{
    public CFG_AIArea staticData;     // 静态配置数据的副本

    public AIAreaInfo(int uniqueId, int staticId, UnitComponent_Transform tran) : base(uniqueId, staticId, tran)
    {
        unitType = GameUnitType.AIArea;
        Init();
    }

    private void Init()
    {
        // 初始化字段
        InitField();
        // 初始化组件
        InitComponent();
    }

    private void InitField()
    {
        // The config entry is fetched once, keyed by the staticId passed to the base class.
        staticData = SuperConfig.ConfigDataBase<CFG_AIArea>.Get(staticId);
    }

    private void InitComponent()
    {
    }
}
