// Builds the "LoadingScreen" scene: the start, which logs in, loads the player's data and opens the scene asked for.
using UnityEngine;

public static class LoadingScene
{
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        Ui.Filled(Ui.Node("LoadingScreen", null, typeof(Canvas), typeof(LoadingSceneManager)));
    }
}
