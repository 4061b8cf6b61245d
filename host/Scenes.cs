using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, as the Unity player would load them: each builds its objects with the
/// game's scene controller and the fields that the controller reads, then wakes them together.
/// </summary>
public static class Scenes
{
    public const string First = "PreApp";

    /// <summary>
    /// Inspector values of GameConfigCtrl in the AppInit scene (the host's --debug flag sets debugMod).
    /// </summary>
    public static bool debugMod;

    /// <summary>
    /// The player starts: the first scene, its first frame, then the application's focus
    /// (OnApplicationFocus(true)), as the Unity player sends it to the scripts then live.
    /// </summary>
    public static void Start()
    {
        SceneManager.LoadScene(First);
        EngineLoop.Frame();
        EngineLoop.SendApplicationFocus(true);
    }

    public static void Register()
    {
        SceneManager.RegisterScene(First, BuildPreApp);
        SceneManager.RegisterScene("AppInit", BuildAppInit);
        SceneManager.RegisterScene("Loading", () => Wake(Make<LoadingSceneCtrl>("LoadingSceneCtrl")));
        SceneManager.RegisterScene("MainMenu", () => Wake(Make<MainMenuSceneCtrl>("MainMenuSceneCtrl")));
        SceneManager.RegisterScene("PVEPlay", () => Wake(BuildPlayScene(Make<PVEPlaySceneCtrl>("PVEPlaySceneCtrl"))));
        SceneManager.RegisterScene("LittleGame", () => Wake(BuildPlayScene(Make<LittleGameSceneCtrl>("LittleGameSceneCtrl"))));
        SceneManager.RegisterScene("LevelEditor", () => Wake(BuildPlayScene(Make<LevelEditorSceneCtrl>("LevelEditorSceneCtrl"))));
    }

    static void BuildPreApp()
    {
        Image splash = Make<Image>("Splash");
        EffectItemSplash splashItem = splash.gameObject.AddComponent<EffectItemSplash>();
        AudioSource splashSound = Make<AudioSource>("SplashSound");
        PreApp preApp = Make<PreApp>("PreApp");
        Set(preApp, "splashItem", splashItem);
        Set(preApp, "splashSound", splashSound);
        Wake(splash, splashSound, preApp);
    }

    static void BuildAppInit()
    {
        GameConfigCtrl config = Make<GameConfigCtrl>("GameConfigCtrl");
        config.debugMod = debugMod;
        config.configId = 1;
        ApplicationManager app = Make<ApplicationManager>("ApplicationManager");
        app.m_Status = "AppInitStatus";
        Wake(config, app);
    }

    /// <summary>
    /// The play scenes share one layout: a camera, the unit roots and two marble roots.
    /// </summary>
    static T BuildPlayScene<T>(T ctrl) where T : MonoBehaviour
    {
        Camera camera = Make<Camera>("Main Camera");
        camera.orthographic = true;
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.gameObject.SetActive(true);
        Set(ctrl, "tranCamera", new List<Transform> { camera.transform });
        foreach (string root in new[] { "tranDecorateRoot", "tranMapRoot", "tranObstacleRoot", "tranPropRoot" })
        {
            Set(ctrl, root, Child(ctrl.transform, root));
        }
        Set(ctrl, "tranMarbleRoot", new[] { Child(ctrl.transform, "tranMarbleRoot_1"), Child(ctrl.transform, "tranMarbleRoot_2") });
        return ctrl;
    }

    static T Make<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static Transform Child(Transform parent, string name)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent, false);
        return child;
    }

    static void Wake(params Component[] components)
    {
        foreach (Component component in components)
        {
            component.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets a serialized field (public or private) the way the scene file would.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        if (info != null)
        {
            info.SetValue(target, value);
        }
    }
}
