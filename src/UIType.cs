/// <summary>
/// The implicit values run 0–5. Reordering changes which number each layer maps to.
/// </summary>
public enum UIType
{
    GameUI,//游戏界面
    Fixed,//全局（不变）
    Normal,//普通UI窗口
    TopBar,//顶部导航条
    Upper,//上层窗口
    PopUp,//弹出窗口
}
