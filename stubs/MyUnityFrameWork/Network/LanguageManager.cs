// Stand-in for LanguageManager (MyUnityFrameWork, the game's customised fork): picks the game's language from the language settings.
using UnityEngine;

public class LanguageManager
{
    private const string SettingConfigName = "LanguageSettingConfig";

    private static SystemLanguage s_currentLanguage = SystemLanguage.Unknown;

    /// <summary>
    /// Reads the settings (a LanguageSettingConfig JSON text asset; defaults when there is none) and
    /// picks the system language when the settings allow it and the game has it, else the default language.
    /// </summary>
    public static void Init()
    {
        LanguageSettingConfig config = null;
        TextAsset asset = ResourceManager.Load<TextAsset>(SettingConfigName);
        if (asset != null)
        {
            config = JsonUtils.FromJson<LanguageSettingConfig>(asset.text);
        }
        if (config == null)
        {
            config = new LanguageSettingConfig();
        }
        if (config.useSystemLanguage && config.gameExistLanguages.Contains(Application.systemLanguage))
        {
            s_currentLanguage = Application.systemLanguage;
        }
        else
        {
            s_currentLanguage = config.defaultLanguage;
        }
        Debug.Log("[Language] " + s_currentLanguage);
    }
}
