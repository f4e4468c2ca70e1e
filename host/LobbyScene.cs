// Builds the scene of that name as the editor would hold it.
using UnityEngine;

public static class LobbyScene
{
    public static void Build()
    {
        Debug.Log("Scene builder LobbyScene is not written yet.");
    }
}
