/*
 * Wraps PlayerPrefs to persist small player settings: the language as an integer, the open id as a
 * string, and a read flag for each mail. The private helpers store booleans as integers, 1 for
 * true and 0 for false. Each mail id gets its own key, made by appending the id to a fixed prefix.
 */
using System;
using System.Text;
using UnityEngine;

namespace ByteDance.Union
{
    public static class LiteDataUtil
    {
        // 语言相关
        
        public static LanguageType GetLanguageType()
        {
            // With no stored value, the default 1 is cast to LanguageType; which member that gives
            // depends on the enum's numbering.
            return (LanguageType) PlayerPrefs.GetInt("language_key", 1);
        }

        public static void SetLanguageType(LanguageType languageType)
        {
            PlayerPrefs.SetInt("language_key", (int) languageType);
        }

        // 具体某个key
        // 存userId
        public static void SetOpenId(string openId)
        {
            PlayerPrefs.SetString("key_open_id", openId);
        }

        public static String GetOpenId()
        {
            return PlayerPrefs.GetString("key_open_id", string.Empty);
        }

        public static bool IsReadMail(int id)
        {
            // For example, id 7 reads the key "key_mail_state_7"; a mail never marked read has no
            // key and falls back to false.
            return GetBool("key_mail_state_" + id, false);
        }

        public static void SetMailHaveRead(int id)
        {
            SetBool("key_mail_state_" + id,true);
        }
        
        /// <summary>
        /// 通用bool保存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="result"></param>
        private static void SetBool(string key, bool result)
        {
            PlayerPrefs.SetInt(key, result ? 1 : 0);
        }


        /// <summary>
        /// 通用bool取值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static bool GetBool(string key, bool defaultValue = false)
        {
            // Any stored integer other than 1 reads as false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

    }
}
