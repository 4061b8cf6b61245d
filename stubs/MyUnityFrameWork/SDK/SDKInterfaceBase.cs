// Stand-in for SDKInterfaceBase (MyUnityFrameWork, the game's customised fork): the base of every SDK class the SDK manager can start.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SDKInterfaceBase
{
    public virtual void Init()
    {
    }

    /// <summary>
    /// The platforms the SDK class runs on; every platform unless a class says otherwise.
    /// </summary>
    public virtual List<RuntimePlatform> GetPlatform()
    {
        return new List<RuntimePlatform>((RuntimePlatform[])Enum.GetValues(typeof(RuntimePlatform)));
    }
}
