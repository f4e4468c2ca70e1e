/*
 * Holds resource paths for prefabs loaded at runtime.
 */
using UnityEngine;
public class PathPrefabs
{
    public const string WAITING_BOX = "BaseBox/WaitingBox";
}
