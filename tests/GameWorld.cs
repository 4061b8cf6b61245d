using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new process would: every static of the game's assembly back to
/// its first value, a fresh persistentDataPath, the host's scene table.
/// </summary>
public static class GameWorld
{
    static readonly Assembly game = typeof(AppCenter).Assembly;

    static Dictionary<FieldInfo, object> pristine;
    static string pristineDataPath;
    static readonly List<string> folders = new List<string>();

    /// <summary>
    /// The minutes of the day at which the game's timers fire or its day turns: the 06:00 refresh,
    /// the gift girl's shifts (CFG_GiftGirl), the hawker's meals (CFG_Trader_fruit) and midnight.
    /// </summary>
    static readonly int[] timerMinutes = { 360, 420, 480, 540, 690, 720, 810, 1050, 1080, 1230, 1440 };

    /// <summary>
    /// A fresh program on a new, empty save folder (or on the given one, to start it again).
    /// </summary>
    public static string Fresh(string dataPath = null)
    {
        // Such a timer due within the next minute is waited out, so that none fires in the middle of
        // a test: a shift start draws from the same Random as a mini game's layout.
        foreach (int minute in timerMinutes)
        {
            double seconds = (DateTime.Now.Date.AddMinutes(minute) - DateTime.Now).TotalSeconds;
            if (seconds >= 0 && seconds < 60)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds + 1));
            }
        }
        if (pristine == null)
        {
            Snapshot();
        }
        Restore();
        EngineLoop.Reset();
        if (dataPath == null)
        {
            dataPath = Directory.CreateTempSubdirectory("game-test-").FullName;
            folders.Add(dataPath);
        }
        Application.persistentDataPath = dataPath;
        Rebase(pristineDataPath, Application.persistentDataPath);
        Scenes.Register();
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Removes the save folders that the test made.
    /// </summary>
    public static void RemoveFolders()
    {
        folders.ForEach(folder => Directory.Delete(folder, true));
        folders.Clear();
    }

    /// <summary>
    /// From the first scene to the main menu, as the player starts the program.
    /// </summary>
    public static void StartToMainMenu()
    {
        Scenes.Start();
        RunUntil(() => UIManager.GetUI<MainMenuWindow>() != null && SceneManager.GetActiveScene().name == "MainMenu", 20);
    }

    /// <summary>
    /// From the first scene through the main menu's start button to the navigation window.
    /// </summary>
    public static NavigationWindow ToNavigation()
    {
        StartToMainMenu();
        Assert.Equal("", Commands.Click("btnStart"));
        EngineLoop.Run(0.5f);
        RunUntil(() => UIManager.GetUI<NavigationWindow>() != null, 5);
        return UIManager.GetUI<NavigationWindow>();
    }

    /// <summary>
    /// Writes a save file into the current program's save folder, as an earlier run would have left it.
    /// </summary>
    public static void Seed(string file, string json)
    {
        Directory.CreateDirectory(GameArchiveManager.archivePath);
        File.WriteAllText(Path.Combine(GameArchiveManager.archivePath, file), json);
    }

    /// <summary>
    /// The text of a save file in the current program's save folder.
    /// </summary>
    public static string Saved(string file)
    {
        return File.ReadAllText(Path.Combine(GameArchiveManager.archivePath, file));
    }

    /// <summary>
    /// Runs frames until the SDK has a rewarded video loaded (it loads one some seconds after the
    /// start and after each show).
    /// </summary>
    public static void WaitForAd()
    {
        RunUntil(() => OhayooMgr.GetInstance().IsRewardAdLoaded, 20);
    }

    /// <summary>
    /// Runs frames until the condition holds; fails after the given game seconds.
    /// </summary>
    public static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += EngineLoop.FrameTime)
        {
            if (done())
            {
                return;
            }
            EngineLoop.Frame();
        }
        Assert.True(done(), "not reached in " + seconds + " s of game time");
    }

    /// <summary>
    /// The first values of every static of the game's assembly (its types and the generic
    /// singletons and tables closed over them), taken before any test runs the game.
    /// </summary>
    static void Snapshot()
    {
        pristineDataPath = Application.persistentDataPath;
        pristine = new Dictionary<FieldInfo, object>();
        HashSet<Type> types = new HashSet<Type>();
        foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            for (Type t = type; t != null && t.Assembly == game; t = t.BaseType)
            {
                types.Add(t);
            }
        }
        foreach (Type type in types)
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
        foreach (Type type in types)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral)
                {
                    object value = field.GetValue(null);
                    pristine[field] = value is ICollection items ? (value, items.Cast<object>().ToList()) : value;
                }
            }
        }
    }

    static void Restore()
    {
        foreach (KeyValuePair<FieldInfo, object> entry in pristine)
        {
            object value = entry.Value;
            if (value is ValueTuple<object, List<object>> collection)
            {
                value = collection.Item1;
                Refill(value, collection.Item2);
            }
            if (!entry.Key.IsInitOnly)
            {
                entry.Key.SetValue(null, value);
            }
        }
    }

    /// <summary>
    /// A collection gets back the items it held at first.
    /// </summary>
    static void Refill(object collection, List<object> items)
    {
        if (collection is Array array)
        {
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(items[i], i);
            }
            return;
        }
        collection.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(collection, null);
        if (collection is IDictionary dictionary)
        {
            foreach (object item in items)
            {
                dynamic pair = item;
                dictionary[pair.Key] = pair.Value;
            }
            return;
        }
        MethodInfo add = collection.GetType().GetMethods().FirstOrDefault(m => (m.Name == "Add" || m.Name == "Enqueue" || m.Name == "Push") && m.GetParameters().Length == 1);
        foreach (object item in items)
        {
            add?.Invoke(collection, new[] { item });
        }
    }

    /// <summary>
    /// Paths that the game's statics built from the first save folder point at the new one.
    /// </summary>
    static void Rebase(string from, string to)
    {
        foreach (FieldInfo field in pristine.Keys.Where(f => f.FieldType == typeof(string) && !f.IsInitOnly))
        {
            if (field.GetValue(null) is string path && path.StartsWith(from))
            {
                field.SetValue(null, to + path.Substring(from.Length));
            }
        }
    }
}

/// <summary>
/// A test class whose save folders are removed when each of its tests is done.
/// </summary>
public abstract class GameTest : IDisposable
{
    public virtual void Dispose()
    {
        GameWorld.RemoveFolders();
    }
}
