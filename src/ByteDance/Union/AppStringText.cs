/*
 * Supplies a fixed SDK version label and a description whose language follows the language setting
 * stored through LiteDataUtil.
 */
namespace ByteDance.Union
{
    public static class AppStringText
    {
        public const string SdkVersion = "SDK 1683";

        public static string SdkDescription
        {
            get
            {
                return IsChinese() ? "功能测试" : "FUNCTION TEST";
            }
        }

        private static bool IsChinese()
        {
            return LiteDataUtil.GetLanguageType() == LanguageType.Chinese;
        }
        
    }
}
