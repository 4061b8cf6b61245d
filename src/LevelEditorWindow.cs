/*
 * Runs a level editor panel. Input fields hold ids typed by the user, and buttons use those ids to
 * load levels, add units, save the edited level, clear the scene, start play or return to the main
 * menu. Each input field's onValueChanged parses its text into one int field, so a button always
 * acts on whatever was last typed. Before calling LevelEditorCtrl, a button checks its id: against
 * LevelSceneDataMgr for level files, or against the matching SuperConfig table for units. A
 * missing id logs an error and the call stops. Saving reads the current level from
 * LevelEditorModel, requires marble positions, and asks before overwriting an existing file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorWindow : UIWindowBase
{
    /// <summary>
    /// Config ids for the add buttons. Each stays -1 until its input field is edited.
    /// </summary>
    int decorateId = -1;
    int mapId = -1;
    int mapListId = -1;
    int obstalceId = -1;
    int propId = -1;
    int aiArea = -1;
    int levelRewardUnit = -1;
    int playerMarble01Id = -1;
    int playerMarble02Id = -1;

    /// <summary>
    /// Id of the level to load; -1 until a value is entered.
    /// </summary>
    int loadLevelId = -1;
    /// <summary>
    /// Target id for saving. It defaults to 0, which every save handler rejects, so a positive id
    /// must be typed first.
    /// </summary>
    int saveLevelId;

    /// <summary>
    /// Whether tranEditor is shown. It starts true and ShowOrHideEditorView flips it.
    /// </summary>
    bool isEditorShow = true;

    public override void OnOpen()
    {
        InitData();
        InitView();
    }

    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    #region private
    void InitUIField()
    {
        InLevelEditorField();
    }

    /// <summary>
    /// Each button name maps to exactly one handler below, and each input field feeds exactly one
    /// id field.
    /// </summary>
    void InLevelEditorField()
    {
        AddOnClickListener("btnBack", BackToMain);
        AddOnClickListener("btnShowEditor", ShowOrHideEditorView);
        AddOnClickListener("btnLogLevel", SaveNormalLevel);
        AddOnClickListener("btnSaveCircle", SaveCircleLevel);
        AddOnClickListener("btnSaveWall", SaveWallLevel);

        AddOnClickListener("btnLoadLevel", LoadNormalLevel);
        AddOnClickListener("btnCircleLevel", LoadCircleLevel);
        AddOnClickListener("btnWallLevel", LoadWallLevel);

        AddOnClickListener("btnAddDecorate", CreateDecorate);
        AddOnClickListener("btnAddMap", CreateMap);
        AddOnClickListener("btnAddMapList", CreateMapList);
        AddOnClickListener("btnAddObstacle", CreateObstacle);
        AddOnClickListener("btnAddProp", CreateProp);
        AddOnClickListener("btnAddAIArea", CreateAIArea);
        AddOnClickListener("btnAddLevelRewardUnit", CreateLevelRewardUnit);
        AddOnClickListener("btnAddPlayerMarble01", CreatePlayerMarble01);
        AddOnClickListener("btnAddPlayerMarble02", CreatePlayerMarble02);

        AddOnClickListener("btnClearLevel", ClearAll);
        AddOnClickListener("btnPlay", Play);


        // onValueChanged fires on every edit, so the id fields follow the text as it is typed, not
        // only on submit.
        this.GetInputField("iptTextLoadLevel").onValueChanged.AddListener(OnInputLoadlevelId);
        this.GetInputField("iptTextLevelId").onValueChanged.AddListener(OnInputSavelevelId);
        this.GetInputField("iptTextDecorate").onValueChanged.AddListener(OnInputDecorateId);
        this.GetInputField("iptTextMap").onValueChanged.AddListener(OnInputMapId);
        this.GetInputField("iptTextMapList").onValueChanged.AddListener(OnInputMapListId);
        this.GetInputField("iptTextObstacle").onValueChanged.AddListener(OnInputObstacleId);
        this.GetInputField("iptTextProp").onValueChanged.AddListener(OnInputPropId);
        this.GetInputField("iptTextAIArea").onValueChanged.AddListener(OnInputAIAreaId);
        this.GetInputField("iptTextLevelRewardUnit").onValueChanged.AddListener(OnInputLevelRewardUnit);
        this.GetInputField("iptTextPlayerMarble01").onValueChanged.AddListener(OnInputPlayerMarble01Id);
        this.GetInputField("iptTextPlayerMarble02").onValueChanged.AddListener(OnInputPlayerMarble02Id);
    }

    void InitData()
    {
    }

    void InitView()
    {
        RegisteredEvent();
    }

    void RegisteredEvent()
    {

    }


    void UnregisteredEvent()
    {

    }

    #region 编辑器按钮事件


    /// <summary>
    /// Checks that a normal-level file exists for loadLevelId, then asks LevelEditorCtrl to load it
    /// as PVE. The circle and wall loaders below follow the same pattern with their own existence
    /// check and play type.
    /// </summary>
    private void LoadNormalLevel(InputUIOnClickEvent uiEvent)
    {
        if (!SingletonInstance<LevelSceneDataMgr>.GetInstance().IsExistNormalLevel(loadLevelId))
        {
            CustomDebug.LogError(string.Format("关卡ID: {0} 不存在.", loadLevelId));
            return;
        }
        LevelEditorCtrl.GetInstance().LoadLevel(loadLevelId, GamePlayType.PVE);
    }

    private void LoadCircleLevel(InputUIOnClickEvent uiEvent)
    {
        if (!SingletonInstance<LevelSceneDataMgr>.GetInstance().IsExistCircleLevel(loadLevelId))
        {
            CustomDebug.LogError(string.Format("关卡ID: {0} 不存在.", loadLevelId));
            return;
        }
        LevelEditorCtrl.GetInstance().LoadLevel(loadLevelId, GamePlayType.Circle);
    }

    private void LoadWallLevel(InputUIOnClickEvent uiEvent)
    {
        if (!SingletonInstance<LevelSceneDataMgr>.GetInstance().IsExistWallLevel(loadLevelId))
        {
            CustomDebug.LogError(string.Format("关卡ID: {0} 不存在.", loadLevelId));
            return;
        }
        LevelEditorCtrl.GetInstance().LoadLevel(loadLevelId, GamePlayType.Wall);
    }

    private void LoadPreviewLevel(InputUIOnClickEvent uiEvent)
    {
    }

    /// <summary>
    /// Every add handler has this shape: look the id up in its config table, log and return if it
    /// is absent, otherwise add a unit with a fresh UniqueIdGener id at
    /// UnitComponent_Transform.DefaultValue.
    /// </summary>
    private void CreateDecorate(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Decorate>.Contains(decorateId))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", decorateId));
            return;
        }
        LevelEditorCtrl.GetInstance().AddDecorate(UniqueIdGener.GetUniqueId(), decorateId, UnitComponent_Transform.DefaultValue);
    }

    private void CreateMap(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_MapPart>.Contains(mapId))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", mapId));
            return;
        }
        LevelEditorCtrl.GetInstance().AddMapPart(UniqueIdGener.GetUniqueId(), mapId, UnitComponent_Transform.DefaultValue);
    }

    /// <summary>
    /// Builds five map parts from consecutive ids. Example: with mapListId 100, part 100 goes at
    /// the default transform, 101 at x -6.3 and 102 at x 6.3. Parts 103 and 104 go at y 10.5 and y
    /// -10.5, both turned 90 degrees about z.
    /// </summary>
    private void CreateMapList(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_MapPart>.Contains(mapListId))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", mapListId));
            return;
        }
        LevelEditorCtrl.GetInstance().AddMapPart(UniqueIdGener.GetUniqueId(), mapListId, UnitComponent_Transform.DefaultValue);
        var map2TranData = new UnitComponent_Transform(new Vector3(-6.3f, 0, 0), Vector3.zero, Vector3.one);
        LevelEditorCtrl.GetInstance().AddMapPart(UniqueIdGener.GetUniqueId(), mapListId + 1, map2TranData);

        var map4TranData = new UnitComponent_Transform(new Vector3(6.3f, 0, 0), Vector3.zero, Vector3.one);
        LevelEditorCtrl.GetInstance().AddMapPart(UniqueIdGener.GetUniqueId(), mapListId + 2, map4TranData);

        var map1TranData = new UnitComponent_Transform(new Vector3(0, 10.5f, 0), new Vector3(0, 0, 90), Vector3.one);
        LevelEditorCtrl.GetInstance().AddMapPart(UniqueIdGener.GetUniqueId(), mapListId + 3, map1TranData);

        var map3TranData = new UnitComponent_Transform(new Vector3(0, -10.5f, 0), new Vector3(0, 0, 90), Vector3.one);
        LevelEditorCtrl.GetInstance().AddMapPart(UniqueIdGener.GetUniqueId(), mapListId + 4, map3TranData);
    }

    private void CreateObstacle(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Obstacle>.Contains(obstalceId))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", obstalceId));
            return;
        }
        LevelEditorCtrl.GetInstance().AddObstacle(UniqueIdGener.GetUniqueId(), obstalceId, UnitComponent_Transform.DefaultValue);
    }

    private void CreateProp(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Prop>.Contains(propId))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", propId));
            return;
        }
        LevelEditorCtrl.GetInstance().AddProp(UniqueIdGener.GetUniqueId(), propId, UnitComponent_Transform.DefaultValue);
    }

    private void CreateAIArea(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_AIArea>.Contains(aiArea))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", aiArea));
            return;
        }
        LevelEditorCtrl.GetInstance().AddAIArea(UniqueIdGener.GetUniqueId(), aiArea, UnitComponent_Transform.DefaultValue);
    }

    private void CreateLevelRewardUnit(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_RewardUnit>.Contains(levelRewardUnit))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", levelRewardUnit));
            return;
        }
        LevelEditorCtrl.GetInstance().AddLevelRewardUnit(UniqueIdGener.GetUniqueId(), levelRewardUnit, UnitComponent_Transform.DefaultValue);
    }

    /// <summary>
    /// The last argument separates the two player marbles: 0 here and 1 in CreatePlayerMarble02.
    /// Otherwise both handlers validate against CFG_Marble in the same way.
    /// </summary>
    private void CreatePlayerMarble01(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(playerMarble01Id))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", playerMarble01Id));
            return;
        }
        LevelEditorCtrl.GetInstance().AddPlayerMarbleFromEditor(UniqueIdGener.GetUniqueId(), playerMarble01Id, UnitComponent_Transform.DefaultValue, 0);
    }

    private void CreatePlayerMarble02(InputUIOnClickEvent uiEvent)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(playerMarble02Id))
        {
            CustomDebug.LogError(string.Format("ID: {0} 不存在.", playerMarble02Id));
            return;
        }
        LevelEditorCtrl.GetInstance().AddPlayerMarbleFromEditor(UniqueIdGener.GetUniqueId(), playerMarble02Id, UnitComponent_Transform.DefaultValue, 1);
    }

    /// <summary>
    /// Saving needs a positive saveLevelId and level data from LevelEditorModel with at least one
    /// entry in both marbleTran01 and marbleTran02. Failing either check logs an error and writes
    /// nothing.
    /// </summary>
    private void SaveNormalLevel(InputUIOnClickEvent uiEvent)
    {
        if (saveLevelId <= 0)
        {
            CustomDebug.LogError("请输入大于0的id");
            return;
        }
        var levelData = LevelEditorModel.GetInstance().GetNormalLevelData(saveLevelId);
        if (levelData.marbleTran01.Count == 0 || levelData.marbleTran02.Count == 0)
        {
            CustomDebug.LogError("请配置关卡弹珠");
            return;
        }
        // If a normal level with this id already exists, the write moves into the warning page's
        // callback. The return skips the direct save below, so the file is only overwritten if
        // that callback runs.
        if (SingletonInstance<LevelSceneDataMgr>.GetInstance().IsExistNormalLevel(saveLevelId))
        {
            UIData_WarnPage warnPageData = new UIData_WarnPage("提示", "当前已存在该id的关卡文件，是否覆盖文件？", null, () =>
        {
            SingletonInstance<LevelSceneDataMgr>.GetInstance().SaveNormalLevel(levelData);
            CustomDebug.LogGreen("覆盖关卡数据成功,关卡id ; " + saveLevelId);
        }, "取消", "确认");
            SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(warnPageData);

            return;
        }
        SingletonInstance<LevelSceneDataMgr>.GetInstance().SaveNormalLevel(levelData);
        CustomDebug.LogGreen("创建关卡数据成功,关卡id ; " + saveLevelId);
    }

    /// <summary>
    /// Same flow as SaveNormalLevel, using the circle getters and storage and requiring the same
    /// two marble lists.
    /// </summary>
    private void SaveCircleLevel(InputUIOnClickEvent uiEvent)
    {
        if (saveLevelId <= 0)
        {
            CustomDebug.LogError("请输入大于0的id");
            return;
        }
        var levelData = LevelEditorModel.GetInstance().GetCircleLevelData(saveLevelId);
        if (levelData.marbleTran01.Count == 0 || levelData.marbleTran02.Count == 0)
        {
            CustomDebug.LogError("请配置关卡玩家弹珠基础位置与敌方弹珠位置");
            return;
        }
        if (SingletonInstance<LevelSceneDataMgr>.GetInstance().IsExistCircleLevel(saveLevelId))
        {
            UIData_WarnPage warnPageData = new UIData_WarnPage("提示", "当前已存在该id的关卡文件，是否覆盖文件？", null, () =>
            {
                SingletonInstance<LevelSceneDataMgr>.GetInstance().SaveCircleLevel(levelData);
                CustomDebug.LogGreen("覆盖关卡数据成功,关卡id ; " + saveLevelId);
            }, "取消", "确认");
            SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(warnPageData);

            return;
        }
        SingletonInstance<LevelSceneDataMgr>.GetInstance().SaveCircleLevel(levelData);
        CustomDebug.LogGreen("创建关卡数据成功,关卡id ; " + saveLevelId);
    }

    /// <summary>
    /// Same flow for wall levels, except only marbleTran01 must be non-empty; marbleTran02 is not
    /// checked.
    /// </summary>
    private void SaveWallLevel(InputUIOnClickEvent uiEvent)
    {
        if (saveLevelId <= 0)
        {
            CustomDebug.LogError("请输入大于0的id");
            return;
        }
        var levelData = LevelEditorModel.GetInstance().GetWallLevelData(saveLevelId);
        if (levelData.marbleTran01.Count == 0)
        {
            CustomDebug.LogError("请配置关卡玩家弹珠基础位置");
            return;
        }
        if (SingletonInstance<LevelSceneDataMgr>.GetInstance().IsExistWallLevel(saveLevelId))
        {
            UIData_WarnPage warnPageData = new UIData_WarnPage("提示", "当前已存在该id的关卡文件，是否覆盖文件？", null, () =>
            {
                SingletonInstance<LevelSceneDataMgr>.GetInstance().SaveWallLevel(levelData);
                CustomDebug.LogGreen("覆盖关卡数据成功,关卡id ; " + saveLevelId);
            }, "取消", "确认");
            SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(warnPageData);

            return;
        }
        SingletonInstance<LevelSceneDataMgr>.GetInstance().SaveWallLevel(levelData);
        CustomDebug.LogGreen("创建关卡数据成功,关卡id ; " + saveLevelId);
    }

    private void SavePreviewLevel(InputUIOnClickEvent uiEvent)
    {
    }

    /// <summary>
    /// Asks LevelEditorCtrl to destroy all game units, with no confirmation and no save first.
    /// </summary>
    private void ClearAll(InputUIOnClickEvent uiEvent)
    {
        LevelEditorCtrl.GetInstance().DestoryAllGameUnit();
    }

    #endregion

    #region 关闭

    /// <summary>
    /// Switches the application to MainMenuStatus before hiding this window.
    /// </summary>
    private void BackToMain(InputUIOnClickEvent uiEvent)
    {
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
        UIManager.HideUI(this);
    }

    /// <summary>
    /// Only the editor panel is toggled; the window itself stays open.
    /// </summary>
    private void ShowOrHideEditorView(InputUIOnClickEvent uiEvent)
    {
        isEditorShow = !isEditorShow;
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranEditor"), isEditorShow);
    }

    private void Play(InputUIOnClickEvent uiEvent)
    {
        LevelEditorCtrl.GetInstance().StartGame();
    }

    #endregion

    #region input

    /// <summary>
    /// Each handler parses the whole field text with int.Parse and overwrites its field. For
    /// example, typing 1 and then 2 sets the id to 1 and then to 12.
    /// </summary>
    private void OnInputLoadlevelId(string value)
    {
        loadLevelId = int.Parse(value);
    }
    private void OnInputSavelevelId(string value)
    {
        saveLevelId = int.Parse(value);
    }
    private void OnInputDecorateId(string value)
    {
        decorateId = int.Parse(value);
    }
    private void OnInputMapId(string value)
    {
        mapId = int.Parse(value);
    }


    /// <summary>
    /// mapListId is the base of the five consecutive ids that CreateMapList places.
    /// </summary>
    private void OnInputMapListId(string value)
    {
        mapListId = int.Parse(value);
    }

    private void OnInputObstacleId(string value)
    {
        obstalceId = int.Parse(value);
    }
    private void OnInputPropId(string value)
    {
        propId = int.Parse(value);
    }

    private void OnInputAIAreaId(string value)
    {
        aiArea = int.Parse(value);
    }

    private void OnInputLevelRewardUnit(string value)
    {
        levelRewardUnit = int.Parse(value);
    }

    private void OnInputPlayerMarble01Id(string value)
    {
        playerMarble01Id = int.Parse(value);
    }

    private void OnInputPlayerMarble02Id(string value)
    {
        playerMarble02Id = int.Parse(value);
    }
    
    #endregion

    #endregion
}
