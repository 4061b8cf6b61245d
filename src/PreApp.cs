/*
 * Starts the splash frame animation and its sound together. When the last splash frame has played,
 * it begins loading the AppInit scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreApp : MonoBehaviour {
    [SerializeField]
    private EffectItemSplash splashItem;
    [SerializeField]
    private AudioSource splashSound;

    void Start()
    {
        // Plays images D_splash_0 to D_splash_61, two fixed steps each, then calls LoadToAppInit.
        splashItem.Init("D_splash_", 2, 61, 1, LoadToAppInit);

        splashSound.Play();
    }

    void LoadToAppInit()
    {
        SceneManager.LoadSceneAsync ("AppInit");
    }
}
