// Stand-in for LibraryModuleBase and ShowGUINameAttribute (MyUnityFrameWork, the game's customised fork): the framework's library modules (the game's network and language modules) and how they start.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class LibraryModuleBase
{
    public virtual void OnInit()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnGUIUpdate()
    {
    }
}

/// <summary>
/// The label (and tip) a module setting shows under in the framework's settings window.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ShowGUINameAttribute : Attribute
{
    private readonly string name;
    private readonly string tip;

    public ShowGUINameAttribute(string name)
    {
        this.name = name;
    }

    public ShowGUINameAttribute(string name, string tip)
    {
        this.name = name;
        this.tip = tip;
    }
}

/// <summary>
/// Starts every library module of the game once, with its default settings: OnInit now, OnUpdate
/// on ApplicationManager's update, OnDestroy on its destroy.
/// </summary>
internal static class LibraryModules
{
    private static List<LibraryModuleBase> s_modules;

    public static void StartAll()
    {
        if (s_modules != null)
        {
            return;
        }
        s_modules = new List<LibraryModuleBase>();
        foreach (Type type in SimpleNetCore.ReflectionTool.FastGetChildTypes(typeof(LibraryModuleBase)))
        {
            LibraryModuleBase module = (LibraryModuleBase)Activator.CreateInstance(type);
            try
            {
                module.OnInit();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                continue;
            }
            s_modules.Add(module);
            ApplicationManager.s_OnApplicationUpdate += module.OnUpdate;
            ApplicationManager.s_OnDestroy += module.OnDestroy;
        }
    }
}
