/*
 * Serializable map layout with grid size, tile groups, collider polygons, objects, decorations and
 * spawn points. The constructor creates every list, so a new MapData never has null lists.
 * Objects, decorations and spawn points all share the MapObjects shape of name, id and position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MapData
{
    public int height;
    public int width;
    public List<TiledGroup> listTileGroup;
    public List<MapCollider> listCollider;
    public List<MapObjects> listMapObject;
    public List<MapObjects> listMapDeco;
    public List<MapObjects> listSpawnPos;

    public MapData()
    {
        listTileGroup = new List<TiledGroup>();
        listCollider = new List<MapCollider>();
        listMapObject = new List<MapObjects>();
        listMapDeco = new List<MapObjects>();
        listSpawnPos = new List<MapObjects>();
    }
}
[Serializable]
public class TiledGroup
{
    public int id;
    public int x;
    public int y;
    public int width;
    public int height;
    /// <summary>
    /// The int casts truncate toward zero, so a position of (2.7, -1.5) is stored as x 2, y -1.
    /// </summary>
    public TiledGroup(int id, Vector2 pos, int width, int height)
    {
        this.id = id;
        this.x = (int)pos.x;
        this.y = (int)pos.y;
        this.width = width;
        this.height = height;

    }
}
[Serializable]
public class MapCollider
{
    /// <summary>
    /// Holds an anchor position plus a point list that the constructor starts empty.
    /// </summary>
    public Vector2 pos;
    public List<Vector2> points;

    public MapCollider()
    {
        points = new List<Vector2>();
    }
}
[Serializable]
public class MapObjects
{
    public string name;
    public int id;
    public Vector2 pos;
}
