// The editor's part: one builder per scene name the code loads.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public static void Register()
    {
        foreach (string name in new[] { "LoadingScreen", "LobbyGame", "PvP_Map1" })
        {
            string scene = name;
            SceneManager.RegisterBuilder(scene, () => Debug.Log("Scene " + scene + " is empty: its builder is not written yet."));
        }
    }
}
