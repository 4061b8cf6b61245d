/*
 * Module hook that initializes LanguageManager when the module framework calls OnInit.
 */
using UnityEngine;

public class LanguageManagerModuleAdapter : LibraryModuleBase
{
    public override void OnInit()
    {
        LanguageManager.Init();
    }
}
