// Builds the scene of that name as the editor would hold it.
using UnityEngine;

public static class MatchScene
{
    public static void Build()
    {
        Debug.Log("Scene builder MatchScene is not written yet.");
    }
}
