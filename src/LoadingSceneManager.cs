using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Behaviour of the "LoadingScreen" scene, where the program starts and every LoadScene passes. When
/// the player's data is not loaded yet it logs in and loads it first, then opens the scene asked for.
/// </summary>
public class LoadingSceneManager : MonoBehaviour
{
    private static string sceneToLoad = "LobbyGame";

    public static void LoadScene(string sceneName)
    {
        sceneToLoad = sceneName;
        SceneManager.LoadScene("LoadingScreen");
    }

    private void Start()
    {
        if (PlayfabController.isInitData)
        {
            SceneManager.LoadScene(sceneToLoad);
        }
        else
        {
            SingletonClass<PlayfabController>.Instance.Login(() => SceneManager.LoadScene(sceneToLoad));
        }
    }
}
