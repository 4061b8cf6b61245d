/*
 * Scene controller for the level editor. Awake registers the first instance as Instance, and Start
 * spawns the gameplay environment prefab, then starts the editor and the background music.
 * OnDestroy clears Instance.
 */
using UnityEngine;

public class LevelEditorSceneCtrl : MonoBehaviour
{
    public static LevelEditorSceneCtrl Instance;

    public Transform tranDecorateRoot;
    public Transform tranMapRoot;
    public Transform tranObstacleRoot;
    public Transform tranPropRoot;
    public Transform[] tranMarbleRoot;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        // The environment is spawned before StartEditor is called.
        LoadGamePlayEnvironment();

        LevelEditorCtrl.GetInstance().StartEditor();
        SoundManager.GetInstance().PlayBGMusic(2);
    }

    private void OnDestroy()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The prefab copy is placed at the scene root with zero position, no rotation and unit scale.
    /// </summary>
    private void LoadGamePlayEnvironment()
    {
        GameObject gamePlayEnvironment = ResourceManager.Load<GameObject>(ConstData.GAME_PLAY_ENVIRONMENT_PREFAB);
        GameObject go = Instantiate(gamePlayEnvironment);
        go.transform.SetParent(null);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        go.transform.localScale = Vector3.one;
    }
}
