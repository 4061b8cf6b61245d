/*
 * Holds a default language, the languages the game provides, and whether to follow the system
 * language.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSettingConfig
{
    public SystemLanguage defaultLanguage = SystemLanguage.Unknown;
    public List<SystemLanguage> gameExistLanguages = new List<SystemLanguage>();
    /// <summary>
    /// 是否使用系统语言
    /// </summary>
    public bool useSystemLanguage = true;
}
