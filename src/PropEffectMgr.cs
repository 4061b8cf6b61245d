/*
 * Runs a prop effect: it looks up the effect config by id and invokes the Effect_N method of
 * PropEffectBase whose number equals the config's effectType.
 */
using UnityEngine;

public class PropEffectMgr : SingletonInstance<PropEffectMgr> 
{
    public void PropEffect(PropInfo prop, int effectId, PlayerMarbleInfo marble, System.Action onComplete)
    {
        // An unknown effect id returns silently; an unknown effect type only logs an error.
        if (!SuperConfig.ConfigDataBase<CFG_PropEffect>.Contains(effectId))
        {
            return;
        }
        var effectData = SuperConfig.ConfigDataBase<CFG_PropEffect>.Get(effectId);

        if (SingletonInstance<PropEffectBase>.GetInstance().propEffectBaseDic.ContainsKey(effectData.effectType))
        {
            // Arguments are passed by position, so they must match the Effect_N parameter order
            // and types.
            SingletonInstance<PropEffectBase>.GetInstance().propEffectBaseDic[effectData.effectType].Invoke(
                SingletonInstance<PropEffectBase>.GetInstance(), new object[]
                {
                    prop, effectId, marble, onComplete
                });
        }
        else 
        {
            Debug.LogError(string.Format("PropEffect base not exist type,type is {0}", effectData.effectType));
        }
    }
}
