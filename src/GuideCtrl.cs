/*
 * Builds and runs the game's tutorial guide steps. A step id picks one hard-coded UIData_Guide in
 * GetGuideData: its text lines, positions, speaker entries, highlighted button or object, and an
 * optional onGuideEnd cleanup. ShowGuide refuses to start while a guide is running or guides are
 * switched off; otherwise it stores the step as the current one and opens GuideWindow with that
 * data. EndGuide reverses that state and records or reports completion based on the step's
 * guideType. It then runs onGuideEnd, which restores changed layers or chains straight into the
 * next step. StartGuideLevel and StartGuideLevel_LittleGame only hand a base guide id to
 * GuideModel.
 */
using System;
using System.Collections.Generic;
using FakeClient;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引导 控制器
/// </summary>
public class GuideCtrl : SingletonInstance<GuideCtrl>
{
    // 跳跃小游戏引导步骤Id
    public const int Guide_20001 = 20001;
    public const int Guide_20002 = 20002;
    public const int Guide_20003 = 20003;

    /// <summary>
    /// Adds nothing beyond the base singleton setup.
    /// </summary>
    public override void OnInstance()
    {
        base.OnInstance();
    }

    /// <summary>
    /// Set on every ShowGuide call, even when the lookup fails and this becomes null. EndGuide does
    /// not clear it, so after a guide ends it still holds that guide's data.
    /// </summary>
    public UIData_Guide CurrGuideUIData { get; private set; }           // 当前引导表数据

    /// <summary>
    /// Set true only by a successful ShowGuide and false only by EndGuide. ShowGuide uses it to
    /// refuse overlapping guides, and EndGuide uses it to ignore a second call.
    /// </summary>
    public bool InGuiding { get; private set; }                         // 是否正在引导
    public int CurrGuideId { get; private set; }                        // 当前引导Id

    /// <summary>
    /// 获取引导数据
    /// </summary>
    private UIData_Guide GetGuideData(int id)
    {
        // Catches any exception from the cases below so that a step whose target is missing yields
        // null instead of failing the caller.
        try
        {
            // Stays null for the default case, so ShowGuide treats an unknown id as "not started".
            UIData_Guide result = null;
            switch (id)
            {
                case 1010101:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("这是你的弹珠，周围带有绿色圆环。");
                    result.guideTxtPos.Add(new Vector3(0, 200, 0));
                    result.npc.Add(303);

                    // Takes the first marble in the own player's marble list and finds its
                    // controller by unique id. An empty list or a controller that is not a
                    // PlayerMarbleCtrl throws here and is caught below.
                    var selfMarbleUniqueId = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.SelfPlayer.TotalMarbles[0].uniqueId;
                    var MainGuide_selfMarble = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.GetFromGameUnitCtrlDic(selfMarbleUniqueId) as PlayerMarbleCtrl;
                    // Records the current layer of the marble and its children before switching
                    // them all to the "Guide" layer. The stored list is what the end callback uses
                    // to put each object back.
                    List<int> MainGuide_selfMarble_originLayer = new List<int>();
                    ComponentAssertion.GetLayersInChildren(MainGuide_selfMarble.gameObject, MainGuide_selfMarble_originLayer);
                    ComponentAssertion.SetLayer(MainGuide_selfMarble.gameObject, LayerMask.NameToLayer("Guide"));

                    // Runs from EndGuide and restores the saved layers, so the marble stops being
                    // drawn as a guide target once the step ends.
                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(MainGuide_selfMarble.gameObject, MainGuide_selfMarble_originLayer);
                    };
                    
                    break;
                case 1010102:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("这是对手弹珠，周围带有红色圆环。");
                    result.guideTxtPos.Add(new Vector3(0, -600, 0));
                    result.npc.Add(303);

                    // Same highlight pattern as step 1010101, but for the first marble of the
                    // other player.
                    var otherMarbleUniqueId = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.OtherPlayer.TotalMarbles[0].uniqueId;
                    var MainGuide_otherMarble = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.GetFromGameUnitCtrlDic(otherMarbleUniqueId) as PlayerMarbleCtrl;
                    List<int> MainGuide_otherMarble_originLayer = new List<int>();
                    ComponentAssertion.GetLayersInChildren(MainGuide_otherMarble.gameObject, MainGuide_otherMarble_originLayer);
                    ComponentAssertion.SetLayer(MainGuide_otherMarble.gameObject, LayerMask.NameToLayer("Guide"));

                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(MainGuide_otherMarble.gameObject, MainGuide_otherMarble_originLayer);
                    };

                    break;
                case 1010103:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.npc.Add(303);
                    result.guideTxt.Add("你的目标就是把对方弹珠打进洞。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    break;
                case 1010104:
                    var MainUI1 = UIManager.GetUI<PVPGamePlayWindow>();
                    // Highlight step that ends when the player clicks the first marble-select
                    // button in the PVP window. The target scale is reset to one.
                    result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                    result.highLightBtns = MainUI1.selfMarbleSelectItems[0].btnSelect;
                    result.highLightTarScale = Vector3.one;
                    result.npc.Add(303);
                    result.guideTxt.Add("在这里选择1个弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    break;
                case 1010105:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.npc.Add(303);
                    result.guideTxt.Add("拖拽屏幕，发射弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    break;
                case 1010106:
                    // Drag demonstration with no text. It ends on Wait, so it only finishes when
                    // something else calls EndGuide. The two points run from the centre to (200,
                    // -500).
                    result = new UIData_Guide(id, GuideShowType.ShowDrag, GuideEndType.Wait);
                    result.dragPoints.Add(new Vector3(0, 0, 0));
                    result.dragPoints.Add(new Vector3(200, -500, 0));
                    break;
                case 1010201:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("你现在有多个弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.npc.Add(303);
                    break;
                case 1010202:
                    // Ends on Wait instead of when the text finishes, so the highlighted marble
                    // stays on the "Guide" layer until EndGuide is called from elsewhere.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.Wait);
                    result.guideTxt.Add("点击场地上弹珠进行选择。");
                    result.guideTxtPos.Add(new Vector3(0, -600, 0));
                    result.npc.Add(303);
                    // Uses the first child of the PVE scene's marble root as the object to
                    // highlight.
                    var pa = PVEPlaySceneCtrl.Instance.tranMarbleRoot[0].gameObject;
                    List<int> originLayer = new List<int>();
                    ComponentAssertion.GetLayersInChildren(pa, originLayer);
                    ComponentAssertion.SetLayer(pa, LayerMask.NameToLayer("Guide"));
                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(pa, originLayer);
                    };
                    break;
                case 1010203:
                    var MainUI2 = UIManager.GetUI<PVPGamePlayWindow>();
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.npc.Add(303);
                    result.guideTxt.Add("你也可以在屏幕下方列表中进行选择。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    // Highlights the own-side area of the PVP window without changing any scene
                    // layers, so no end callback is needed.
                    result.highLightTar = MainUI2.GetGameObject("tranSelf");
                    break;
                case 1010204:
                    var MainUI3 = UIManager.GetUI<PVPGamePlayWindow>();
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("如果在发射时想要取消发射，\n把手指拖动到这里取消。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    result.npc.Add(303);
                    // The cancel-shot area is switched on so it is visible while highlighted, and
                    // the end callback switches it off again.
                    result.highLightTar = MainUI3.GetGameObject("tranCancelShot");
                    MainUI3.GetGameObject("tranCancelShot").SetActive(true);
                    result.onGuideEnd = () =>
                    {
                        MainUI3.GetGameObject("tranCancelShot").SetActive(false);
                    };
                    break;
                case 1010205:
                    // Text-only step.
                    var MainUI4 = UIManager.GetUI<PVPGamePlayWindow>();
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.npc.Add(303);
                    result.guideTxt.Add("你可以随意切换未禁用的弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 1010301:
                    // Two text lines shown in order. The position and speaker lists each get one
                    // entry per line.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("这个坑洞上面有一个硬币的标识");
                    result.guideTxt.Add("把对方的弹珠打进这个坑洞，\n就能获得硬币奖励。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    result.npc.Add(303);
                    result.npc.Add(303);
                    // The reward object above the level's guide hole is only re-layered when both
                    // exist. Otherwise onGuideEnd stays unset and the step shows only its text.
                    var guideHole = PVEPlayCtrl.GetInstance().guideHole;
                    if (guideHole != null && guideHole.unitInfo.inAreaRewardUnit != null)
                    {
                        List<int> InAreaReward_originLayer = new List<int>();
                        ComponentAssertion.GetLayersInChildren(guideHole.unitInfo.inAreaRewardUnit.gameObject, InAreaReward_originLayer);
                        ComponentAssertion.SetLayer(guideHole.unitInfo.inAreaRewardUnit.gameObject, LayerMask.NameToLayer("Guide"));

                        // The lambda reads guideHole again when the step ends, so it restores
                        // whichever reward object the hole refers to at that moment.
                        result.onGuideEnd = () =>
                        {
                            ComponentAssertion.SetLayer(guideHole.unitInfo.inAreaRewardUnit.gameObject, InAreaReward_originLayer);
                        };
                    }
                    break;
                case 1010302:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("这个坑洞上面有一个体力的标识");
                    result.guideTxt.Add("把对方的弹珠打进这个坑洞，\n就能获得体力奖励。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    result.npc.Add(303);
                    result.npc.Add(303);
                    // Same as step 1010301, for a different hole and text.
                    var guideHole2 = PVEPlayCtrl.GetInstance().guideHole;
                    if (guideHole2 != null && guideHole2.unitInfo.inAreaRewardUnit != null)
                    {
                        List<int> InAreaReward_originLayer2 = new List<int>();
                        ComponentAssertion.GetLayersInChildren(guideHole2.unitInfo.inAreaRewardUnit.gameObject, InAreaReward_originLayer2);
                        ComponentAssertion.SetLayer(guideHole2.unitInfo.inAreaRewardUnit.gameObject, LayerMask.NameToLayer("Guide"));

                        result.onGuideEnd = () =>
                        {
                            ComponentAssertion.SetLayer(guideHole2.unitInfo.inAreaRewardUnit.gameObject, InAreaReward_originLayer2);
                        };
                    }
                    break;
                case 1010401:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("这个坑洞上面有一个弹珠的标识");
                    result.guideTxt.Add("把对方的弹珠打进这个坑洞，\n就能赢走他的弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, -300, 0));
                    result.guideTxtPos.Add(new Vector3(0, -300, 0));
                    result.npc.Add(303);
                    result.npc.Add(303);
                    // Same as step 1010301, for a different hole and text.
                    var guideHole3 = PVEPlayCtrl.GetInstance().guideHole;
                    if (guideHole3 != null && guideHole3.unitInfo.inAreaRewardUnit != null)
                    {
                        List<int> InAreaReward_originLayer3 = new List<int>();
                        ComponentAssertion.GetLayersInChildren(guideHole3.unitInfo.inAreaRewardUnit.gameObject, InAreaReward_originLayer3);
                        ComponentAssertion.SetLayer(guideHole3.unitInfo.inAreaRewardUnit.gameObject, LayerMask.NameToLayer("Guide"));

                        result.onGuideEnd = () =>
                        {
                            ComponentAssertion.SetLayer(guideHole3.unitInfo.inAreaRewardUnit.gameObject, InAreaReward_originLayer3);
                        };
                    }
                    break;
                case 1010901:
                    // Text-only step with two lines, used without any highlighted object.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("奖励关中，你没有对手。");
                    result.guideTxt.Add("你所要做的就是在限定回合内获得更多的奖励。");
                    result.guideTxtPos.Add(new Vector3(0, -300, 0));
                    result.guideTxtPos.Add(new Vector3(0, -300, 0));
                    result.npc.Add(303);
                    result.npc.Add(303);
                    break;
                case 1030101:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideTxt.Add("对方使用的是高级弹珠。");
                    result.guideTxt.Add("从瞄准线可以看出他用的是绿色品质弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, -400, 0));
                    result.guideTxtPos.Add(new Vector3(0, -400, 0));
                    result.npc.Add(303);
                    result.npc.Add(303);
                    // Unlike steps 1010101 and 1010102, this one highlights the currently selected
                    // marble, looked up by its unique id, rather than the first in the list.
                    var selfMarbleUniqueId2 = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.CurrSelectMarble;
                    var selfMarble = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.GetFromGameUnitCtrlDic(selfMarbleUniqueId2) as PlayerMarbleCtrl;
                    List<int> selfMarble_originLayer = new List<int>();
                    ComponentAssertion.GetLayersInChildren(selfMarble.gameObject, selfMarble_originLayer);
                    ComponentAssertion.SetLayer(selfMarble.gameObject, LayerMask.NameToLayer("Guide"));

                    // The control info item of the active play controller is also moved to the
                    // "Guide" layer. Both objects get their own saved layer list, and both are
                    // restored in the end callback.
                    var ctrlInfo = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.ctrlInfoItem.gameObject;
                    List<int> originLayer_ctrlInfo = new List<int>();
                    ComponentAssertion.GetLayersInChildren(ctrlInfo, originLayer_ctrlInfo);
                    ComponentAssertion.SetLayer(ctrlInfo, LayerMask.NameToLayer("Guide"));
                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(selfMarble.gameObject, selfMarble_originLayer);
                        ComponentAssertion.SetLayer(ctrlInfo, originLayer_ctrlInfo);
                    };
                    break;
                case 1030102:
                    // Text-only step with two lines.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.npc.Add(303);
                    result.npc.Add(303);
                    result.guideTxt.Add("低级弹珠撞击高级弹珠，速度会降低很多。");
                    result.guideTxt.Add("高级弹珠撞击低级弹珠，速度会增加很多。");
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    result.guideTxtPos.Add(new Vector3(0, -200, 0));
                    break;
                case 1030103:
                    // Text-only step with one line.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.npc.Add(303);
                    result.guideTxt.Add("收集足够的弹珠之后，你也可以解锁高级弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 20001:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    // LevelGuide_OneTimes makes EndGuide both store this id locally and send a
                    // completion message to the server.
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("在这个玩法中，你没有对手。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 20002:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("你的弹珠现在在安全区内。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    // Highlights the jump mode's player marble together with its first safe area.
                    // Both are restored when the step ends.
                    var marble = SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble;
                    List<int> marbleOriginLayer = new List<int>();
                    ComponentAssertion.GetLayersInChildren(marble.gameObject, marbleOriginLayer);
                    ComponentAssertion.SetLayer(marble.gameObject, LayerMask.NameToLayer("Guide"));

                    var safeArea = SingletonInstance<JumpPlayCtrl>.GetInstance().GetSafeAreaByIndex(0);
                    List<int> mapOriginLayer = new List<int>();
                    ComponentAssertion.GetLayersInChildren(safeArea.gameObject, mapOriginLayer);
                    ComponentAssertion.SetLayer(safeArea.gameObject, LayerMask.NameToLayer("Guide"));
                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(marble.gameObject, marbleOriginLayer);
                        ComponentAssertion.SetLayer(safeArea.gameObject, mapOriginLayer);
                    };
                    break;
                case 20003:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    // Two lines, each with its own position and speaker entry.
                    result.npc.Add(303);
                    result.npc.Add(303);
                    result.guideTxt.Add("向前滚动弹珠，进入下一个安全区，");
                    result.guideTxt.Add("完成对应的目标，就可以进入下一关。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 40001:
                    // Same text as steps 20001 and 60001, for the circle mode.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("在这个玩法中，你没有对手。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 40002:
                    {
                        result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                        result.guideType = GuideType.LevelGuide_OneTimes;
                        result.npc.Add(303);
                        result.npc.Add(303);
                        result.guideTxt.Add("在圆圈中有很多弹珠，");
                        result.guideTxt.Add("将这些弹珠全部打出圈，挑战就成功了。");
                        result.guideTxtPos.Add(new Vector3(0, -800, 0));
                        result.guideTxtPos.Add(new Vector3(0, -800, 0));

                        // Collects every player marble except the one in use, plus the unit whose
                        // static id equals the circle level's core area. All of these are
                        // highlighted together.
                        List<GameUnitCtrl> levelUnits = new List<GameUnitCtrl>();
                        foreach (var uniqueId in SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
                        {
                            var unit = SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[uniqueId];
                            if ((unit.unitInfo.unitType == GameUnitType.PlayerMarble && unit.unitInfo.uniqueId != SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.uniqueId)
                                || unit.unitInfo.staticId == SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.coreArea)
                            {
                                levelUnits.Add(unit);
                            }
                        }
                        // One saved layer list per collected unit, kept at the same index. The end
                        // callback restores unit i from list i, so the two collections must stay
                        // in step.
                        List<int>[] unitOriginLayer = new List<int>[levelUnits.Count];
                        for (int i = 0; i < levelUnits.Count; i++)
                        {
                            unitOriginLayer[i] = new List<int>();
                            ComponentAssertion.GetLayersInChildren(levelUnits[i].gameObject, unitOriginLayer[i]);
                            ComponentAssertion.SetLayer(levelUnits[i].gameObject, LayerMask.NameToLayer("Guide"));
                        }

                        result.onGuideEnd = () =>
                        {
                            for (int i = 0; i < levelUnits.Count; i++)
                            {
                                ComponentAssertion.SetLayer(levelUnits[i].gameObject, unitOriginLayer[i]);
                            }
                        };
                    }
                    break;
                case 40003:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.npc.Add(303);
                    result.guideTxt.Add("这是你的弹珠，");
                    result.guideTxt.Add("如果它最后停在圈内，\n你就不能使用了。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    // Highlights the circle mode's current player marble.
                    var marble2 = SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble();
                    List<int> marbleOriginLayer2 = new List<int>();
                    ComponentAssertion.GetLayersInChildren(marble2.gameObject, marbleOriginLayer2);
                    ComponentAssertion.SetLayer(marble2.gameObject, LayerMask.NameToLayer("Guide"));
                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(marble2.gameObject, marbleOriginLayer2);
                    };
                    break;
                case 40004:
                    // Highlights the spare-marble area in the circle window without changing any
                    // layers.
                    var MainUI = UIManager.GetUI<CirclePlayWindow>();
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.npc.Add(303);
                    result.guideTxt.Add("这是你的备用弹珠，");
                    result.guideTxt.Add("将你进圈的弹珠打出来，\n备用弹珠数量会恢复。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.highLightTar = MainUI.GetGameObject("tranSelf");
                    break;
                case 60001:
                    // Text-only opening step for the wall mode.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("在这个玩法中，你没有对手。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 60002:
                    // Highlights the wall window's own-side area and moves the current wall marble
                    // to the "Guide" layer at the same time.
                    var MainUI60002 = UIManager.GetUI<WallPlayWindow>();
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("你有5颗弹珠可以使用，\n朝墙根发射弹珠。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.highLightTar = MainUI60002.GetGameObject("tranSelf");
                    var marble60002 = SingletonInstance<WallPlayModel>.GetInstance().GetCurrPlayerMarble();
                    List<int> marbleOriginLayer60002 = new List<int>();
                    ComponentAssertion.GetLayersInChildren(marble60002.gameObject, marbleOriginLayer60002);
                    ComponentAssertion.SetLayer(marble60002.gameObject, LayerMask.NameToLayer("Guide"));
                    result.onGuideEnd = () =>
                    {
                        ComponentAssertion.SetLayer(marble60002.gameObject, marbleOriginLayer60002);
                    };
                    break;
                case 60003:
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("弹珠越过分数线\n可以获得对应的积分。");
                    result.guideTxtPos.Add(new Vector3(0, -600, 0));
                    List<GameUnitCtrl> levelUnits60003 = new List<GameUnitCtrl>();
                    // Gathers every wall-mode unit whose static id lies in the inclusive range
                    // 153011 to 153014. Their layers are saved in a parallel array in the same way
                    // as step 40002.
                    foreach (var uniqueId60003 in SingletonInstance<WallPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
                    {
                        var unit = SingletonInstance<WallPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[uniqueId60003];
                        if (unit.unitInfo.staticId >= 153011 && unit.unitInfo.staticId <= 153014)
                        {
                            levelUnits60003.Add(unit);
                        }
                    }
                    List<int>[] originLayer60003 = new List<int>[levelUnits60003.Count];
                    for (int i = 0; i < levelUnits60003.Count; i++)
                    {
                        originLayer60003[i] = new List<int>();
                        ComponentAssertion.GetLayersInChildren(levelUnits60003[i].gameObject, originLayer60003[i]);
                        ComponentAssertion.SetLayer(levelUnits60003[i].gameObject, LayerMask.NameToLayer("Guide"));
                    }
                    result.onGuideEnd = () =>
                    {
                        for (int i = 0; i < levelUnits60003.Count; i++)
                        {
                            ComponentAssertion.SetLayer(levelUnits60003[i].gameObject, originLayer60003[i]);
                        }
                    };
                    break;
                case 60004:
                    // Text-only closing step for the wall mode.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.LevelGuide_OneTimes;
                    result.npc.Add(303);
                    result.guideTxt.Add("你的积分达到要求\n就可以进入下一关。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                case 101:
                    {
                        var MainUI101 = UIManager.GetUI<WorldMapWindow>();

                        // ModuleGuide steps are not stored locally; EndGuide only reports them to
                        // the server. This one ends when the first map item's button is clicked.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("点击这里，开始挑战");
                        result.guideTxtPos.Add(new Vector3(0, 200, 0));
                        result.highLightBtns = MainUI101.firstMapItem.btnThis;
                    }
                    break;
                case 102:
                    {
                        var MainUI102 = UIManager.GetUI<PrepareGameWindow>();

                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("点击这里，选择你使用的弹珠");
                        result.guideTxtPos.Add(new Vector3(0, -400, 0));
                        result.highLightBtns = MainUI102.firstItem.btnThis;
                        // Offsets the highlighted button's position by 20 units up, compared with
                        // step 103, which sets no offset.
                        result.highLightBtnDelPos = new Vector3(0, 20, 0);
                        result.onGuideEnd = () =>
                        {
                            // This works because EndGuide clears InGuiding before it runs
                            // onGuideEnd. Without that order, ShowGuide would refuse the follow-up
                            // step.
                            ShowGuide(103);
                        };
                    }
                    break;
                case 103:
                    {
                        var MainUI103 = UIManager.GetUI<PrepareGameWindow>();

                        // Last step of the 101 to 103 chain. It has no end callback, so the chain
                        // stops here.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("点击这里，进入关卡");
                        result.guideTxtPos.Add(new Vector3(0, 0, 0));
                        result.highLightBtns = MainUI103.GetButton("btnStartGame");
                    }
                    break;
                case 201:
                    {
                        var MainUI201 = UIManager.GetUI<NavigationWindow>();

                        // Starts the 201 to 203 chain by highlighting the navigation bag button.
                        // It has no text, and the highlight is offset 100 units upward.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.highLightBtns = MainUI201.bagBtnItem.btnThis;
                        result.highLightTarScale = Vector3.one;
                        result.highLightBtnDelPos = new Vector3(0, 100, 0);
                        result.onGuideEnd = () =>
                        {
                            ShowGuide(202);
                        };
                    }
                    break;
                case 202:
                    {
                        var MainUI202 = UIManager.GetUI<BagWindow>();

                        // Highlights the second marble item in the bag window. This requires that
                        // the bag window is already open when 201 ends.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.highLightBtns = MainUI202.secondMarbleItems.btnThis;
                        result.onGuideEnd = () =>
                        {
                            ShowGuide(203);
                        };
                    }
                    break;
                case 203:
                    {
                        var MainUI203 = UIManager.GetUI<BagWindow>();

                        // End of the 201 chain. The highlighted button is the unlock button of the
                        // marble detail view.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("现在解锁一个新弹珠试试看吧！");
                        result.guideTxtPos.Add(new Vector3(0, 0, 0));
                        result.highLightBtns = MainUI203.marbleDetail.btnUnlock;
                    }
                    break;
                case 301:
                    {
                        var MainUI301 = UIManager.GetUI<NavigationWindow>();

                        // Same bag-button start as step 201, but this chain ends on the upgrade
                        // button instead of the unlock button.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.highLightBtns = MainUI301.bagBtnItem.btnThis;
                        result.highLightTarScale = Vector3.one;
                        result.highLightBtnDelPos = new Vector3(0, 100, 0);
                        result.onGuideEnd = () =>
                        {
                            ShowGuide(302);
                        };
                    }
                    break;
                case 302:
                    {
                        var MainUI302 = UIManager.GetUI<BagWindow>();

                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.highLightBtns = MainUI302.secondMarbleItems.btnThis;
                        result.onGuideEnd = () =>
                        {
                            ShowGuide(303);
                        };
                    }
                    break;
                case 303:
                    {
                        var MainUI303 = UIManager.GetUI<BagWindow>();

                        // End of the 301 chain.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("现在升级一个新弹珠试试看吧！");
                        result.guideTxtPos.Add(new Vector3(0, 0, 0));
                        result.highLightBtns = MainUI303.marbleDetail.btnUpgrade;
                    }
                    break;
                case 401:
                    {
                        var MainUI401 = UIManager.GetUI<WorldMapWindow>();

                        // Single module step that highlights the reward map item on the world map.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("现在，你可以挑战奖励关了。");
                        result.guideTxtPos.Add(new Vector3(0, 100, 0));
                        result.highLightBtns = MainUI401.rewardMapItem.btnThis;
                    }
                    break;
                case 501:
                    var MainUI501 = UIManager.GetUI<WorldMapWindow>();
                    // Text-only announcement. Its end callback chains to step 502, which
                    // highlights the next-chapter button.
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.ModuleGuide;
                    result.guideTxt.Add("新的章节开启啦。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    result.onGuideEnd = () =>
                    {
                        ShowGuide(502);
                    };
                    break;
                case 502:
                    {
                        var MainUI502 = UIManager.GetUI<WorldMapWindow>();

                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.guideTxt.Add("点击这里，开启新的地图，探索新的章节。");
                        result.guideTxtPos.Add(new Vector3(0, 0, 0));
                        result.highLightBtns = MainUI502.GetButton("btnNextChapter");
                        // Keeps the button's own current scale for the highlight instead of
                        // forcing it to one.
                        result.highLightTarScale = result.highLightBtns.transform.localScale;
                    }
                    break;
                case 601:
                    {
                        var MainUI601 = UIManager.GetUI<NavigationWindow>();

                        // Starts a two-step chain from the navigation mini-game button to the text
                        // shown in the mini-game list window.
                        result = new UIData_Guide(id, GuideShowType.HighLightBtn, GuideEndType.ClickHighLightBtn);
                        result.guideType = GuideType.ModuleGuide;
                        result.highLightBtns = MainUI601.littleGameBtnItem.btnThis;
                        result.highLightTarScale = Vector3.one;
                        result.highLightBtnDelPos = new Vector3(0, 100, 0);
                        result.onGuideEnd = () =>
                        {
                            ShowGuide(602);
                        };
                    }
                    break;
                case 602:
                    // Fetches the mini-game list window, and fails through the catch if that
                    // lookup throws. The step itself only shows text.
                    var MainUI602 = UIManager.GetUI<LittleGameListWindow>();
                    result = new UIData_Guide(id, GuideShowType.TypeWriterText, GuideEndType.TextPlayOver);
                    result.guideType = GuideType.ModuleGuide;
                    result.guideTxt.Add("小游戏玩法已经开启\n可以挑战了。");
                    result.guideTxtPos.Add(new Vector3(0, 0, 0));
                    break;
                default:
                    // Unknown ids are logged and fall through with a null result.
                    CustomDebug.LogError("未定义的引导步骤id ： " + id);
                    break;
            }
            return result;
        }
        catch (Exception e)
        {
            // Only the message is logged; the caller sees the same null as for an unknown id.
            CustomDebug.LogError(e.Message);
            return null;
        }
    }

    /// <summary>
    /// 开始引导
    /// </summary>
    /// <returns>是否成功开始引导</returns>
    public bool ShowGuide(int id, Action onComplete = null)
    {
        if (SingletonInstance<AppCenter>.GetInstance().isIgnoreGuide)
        {
            return false;
        }
        if (InGuiding)
        {
            return false;
        }
        // Overwrites the current data even when the lookup fails, so CurrGuideUIData is null after
        // a failed start.
        CurrGuideUIData = GetGuideData(id);
        if (CurrGuideUIData != null)
        {
            // Raises a counter that EndGuide lowers by one. EndGuide returns early when no guide
            // is running, so each successful start is matched by exactly one decrement.
            SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);
            CustomDebug.LogBlue("start guide" + id);
            CurrGuideId = id;
            InGuiding = true;
            // Appended after the step's own callback, so for step 102 the caller's onComplete runs
            // after step 103 has already been started. A null onComplete leaves the callback as it
            // was.
            CurrGuideUIData.onGuideEnd += onComplete;
            // The guide window receives the step data and is where the text, highlight and end
            // condition are played out.
            UIManager.OpenUIWindow<GuideWindow>(CurrGuideUIData);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 结束引导
    /// </summary>
    public void EndGuide()
    {
        if (!InGuiding)
        {
            return;
        }

        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(-1);
        InGuiding = false;
        CustomDebug.LogBlue("end guide" + CurrGuideId);
        UIManager.HideUI(nameof(GuideWindow));

        // LevelGuide only records the id locally, LevelGuide_OneTimes records it and sends
        // C2SCompleteGuide, and ModuleGuide only sends it. Any other guide type leaves no record.
        switch (CurrGuideUIData.guideType)
        {
            case GuideType.LevelGuide:
                SingletonInstance<GuideModel>.GetInstance().SetCurrLevelGuidId(CurrGuideId);
                break;
            case GuideType.LevelGuide_OneTimes:
                {
                    SingletonInstance<GuideModel>.GetInstance().SetCurrLevelGuidId(CurrGuideId);
                    C2SCompleteGuide c2sCompleteGuide = new C2SCompleteGuide();
                    c2sCompleteGuide.guideId = CurrGuideId;
                    c2sCompleteGuide.guideType = CurrGuideUIData.guideType;
                    SingletonInstance<ClientMsgHandler>.GetInstance().SendMsg_CompleteGuide(c2sCompleteGuide);
                }
                break;
            case GuideType.ModuleGuide:
                {
                    C2SCompleteGuide c2sCompleteGuide = new C2SCompleteGuide();
                    c2sCompleteGuide.guideId = CurrGuideId;
                    c2sCompleteGuide.guideType = CurrGuideUIData.guideType;
                    SingletonInstance<ClientMsgHandler>.GetInstance().SendMsg_CompleteGuide(c2sCompleteGuide);
                }
                break;
        }
        // Runs the step's cleanup, its chained ShowGuide and the caller's onComplete, in that
        // combined order. If a chained step starts here, the current-guide properties already
        // belong to the new step by the time later callbacks run.
        if (CurrGuideUIData.onGuideEnd != null)
        {
            CurrGuideUIData.onGuideEnd();
        }
    }

    /// <summary>
    /// Subscribers receive the flag from SetGuideUIVisiable. Nothing in this class sets it.
    /// </summary>
    public Action<bool> onSetGuideUIVisiable;
    /// <summary>
    /// 设置部分UI的可见性
    /// </summary>
    public void SetGuideUIVisiable(bool value)
    {
        if (onSetGuideUIVisiable != null)
        {
            onSetGuideUIVisiable(value);
        }
    }

    /// <summary>
    /// 开始引导章节并发引导
    /// </summary>
    public void StartGuideLevel()
    {
        if (SingletonInstance<AppCenter>.GetInstance().isIgnoreGuide)
        {
            return;
        }
        if (SingletonInstance<GamePlayCenter>.GetInstance().GuideLevels.Contains(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId))
        {
            SingletonInstance<GuideModel>.GetInstance().SetCurrLevelGuidId(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId * 100);
        }
    }

    /// <summary>
    /// 开始引导小游戏玩法
    /// </summary>
    public void StartGuideLevel_LittleGame(GamePlayType play)
    {
        if (SingletonInstance<AppCenter>.GetInstance().isIgnoreGuide)
        {
            return;
        }
        SingletonInstance<GuideModel>.GetInstance().SetCurrLevelGuidId((int)play * 10000);
    }
}
