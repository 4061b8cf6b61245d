/*
 * Defines the push-notification service contract and the data that push callbacks carry.
 * Subclasses must implement SetRedBadgeNumber. The other hooks default to doing nothing or to
 * returning false, "0" or an empty string, so a platform only overrides what it supports. Click
 * and arrival events reach listeners through two static delegates shared by every instance. The
 * entity classes hold the message fields, and a click entity turns its Java URI object into a
 * string when asked.
 */
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public abstract class AbsPushService
    {
        public static Action<NotifyClickCallbackEntity> Android_Notification_Click_Callback;
        
        public static Action<PushArriveCallbackEntity> Android_Push_Message_Arrive_Callback;


        public abstract void SetRedBadgeNumber(int badgeNumber);
        
        public virtual void InitAndroidCallbackFinish()
        {
            
        }
        
        public virtual void Android_EnableRedBadgeWithDefaultStrategy(bool enable)
        {
            
        }

        public virtual bool Android_NotificationPermissionEnable()
        {
            return false;
        }

        public virtual void Android_StartLaunchActivity()
        {
        }

        public virtual string Ios_GetSystemPushStatus()
        {
            return "0";
        }
        
        public virtual string Ios_GetPushIdentifier()
        {
            return string.Empty;

        }


    }
    public class BasePushEntity
    {
        public AndroidJavaObject context;
        public int from;//消息类型（0-通知栏消息！1-透传消息）
        public string title;
        public string text;
        public string imgUrl;
        public long msgId;

    }

    public class NotifyClickCallbackEntity:BasePushEntity
    {
        public AndroidJavaObject uri;

        public string openUrl
        {
            get
            {
                // Without a URI the property returns an empty string; otherwise it calls the Java
                // object's toString on every read.
                if (uri == null)
                {
                    return string.Empty;
                }
                return uri.Call<string>("toString");
            }
        }
        
    }

    public class PushArriveCallbackEntity:BasePushEntity
    {
        public string openUrl;
        
    }
}
