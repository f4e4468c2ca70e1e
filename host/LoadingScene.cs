// Builds the scene of that name as the editor would hold it.
using UnityEngine;

public static class LoadingScene
{
    public static void Build()
    {
        Debug.Log("Scene builder LoadingScene is not written yet.");
    }
}
