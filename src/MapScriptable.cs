/*
 * Editor asset that stores a map's tile groups, colliders and objects using the same serializable
 * types as MapData.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapScriptable : ScriptableObject
{
    public string name;

    [Header("Details")]
    [Space(20)]
    [Header("Tiled")]
    public List<TiledGroup> listTileGroup;
    [Space(20)]
    [Header("Colliders")]
    public List<MapCollider> listColliders;
    [Space(20)]
    [Header("Objects")]
    public List<MapObjects> listObjects;
}
