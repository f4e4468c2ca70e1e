/*
 * Asset holding the prefabs the map builder picks by id minus one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MapCollection", menuName ="ScriptableObject/Map/MapCollection")]
public class MapCollection : ScriptableObject
{
    public GameObject[] tiledPrefabs;
}
