// The editor's part: one builder per scene name the code loads, and the assets Resources loads.
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterBuilder("LoadingScreen", LoadingScene.Build);
        SceneManager.RegisterBuilder("LobbyGame", LobbyScene.Build);
        SceneManager.RegisterBuilder("PvP_Map1", MatchScene.Build);
        MenuAssets.Register();
        MatchAssets.Register();
        MobAssets.Register();
    }
}
