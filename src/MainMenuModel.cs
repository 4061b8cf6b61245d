/*
 * Holds a one-shot callback that MainMenuSceneCtrl runs and then clears when the main menu starts.
 */
using System;

public class MainMenuModel : SingletonInstance<MainMenuModel>
{
    public Action onSceneInit;
}
