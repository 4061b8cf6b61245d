/*
 * Maps effect type numbers to its own public methods named Effect_N, found by reflection when the
 * singleton is created, so that PropEffectMgr can call them by number. A new effect needs a public
 * instance method named Effect_ plus a number, with the same four parameters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PropEffectBase : SingletonInstance<PropEffectBase>
{
    public override void OnInstance()
    {
        base.OnInstance();
        var methodInfo = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public);
        propEffectBaseDic = new Dictionary<int, MethodInfo>();
        for (int i = 0; i < methodInfo.Length; i++)
        {
            if (methodInfo[i].Name.StartsWith("Effect_"))
            {
                // The text after the first underscore is the key, so Effect_3 maps to 3. A
                // non-numeric suffix makes Convert throw, and a repeated number makes Add throw.
                propEffectBaseDic.Add(Convert.ToInt32(methodInfo[i].Name.Split('_')[1]), methodInfo[i]);
            }
        }
    }

    public void Effect_1(PropInfo prop, int effectId, PlayerMarbleInfo marble, Action onComplete)
    {
        
    }

    /// <summary>
    /// 进洞
    /// </summary>
    public void Effect_2(PropInfo prop, int effectId, PlayerMarbleInfo marble, Action onComplete)
    {
        marble.EnterHole(prop.uniqueId);
    }

    public void Effect_3(PropInfo prop, int effectId, PlayerMarbleInfo marble, Action onComplete)
    {
        marble.PropAddVelocityToMarble(1.5f);
    }

    /// <summary>
    /// 击球者
    /// </summary>
    public void Effect_4(PropInfo prop, int effectId, PlayerMarbleInfo marble, Action onComplete)
    {
        marble.ReadyToBeKiller();
    }

    public Dictionary<int, MethodInfo> propEffectBaseDic { get; private set; }
}
