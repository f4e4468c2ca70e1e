using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map queries for characters and bots: the wall layers and the safe points along the map bounds.
/// </summary>
public class MapFindingReader : SingletonClass<MapFindingReader>
{
    /// <summary>
    /// Layers that block moving and shooting: map walls and obstacles.
    /// </summary>
    public LayerMask Layer_Wall = (1 << (int)CharacterLayer.Shield) | (1 << (int)CharacterLayer.Wall);

    private List<Vector2> boundPoints = new List<Vector2>();

    /// <summary>
    /// Reads the walkable bounds the map builder found from the wall colliders; the bound points
    /// are the corners and side middles, one unit inside.
    /// </summary>
    public void LoadMapData(MapBuilderController map)
    {
        float left = map.borderLeft + 1, right = map.borderRight - 1;
        float bottom = map.borderBottom + 1, top = map.borderTop - 1;
        float midX = (left + right) / 2, midY = (bottom + top) / 2;
        boundPoints = new List<Vector2>
        {
            new Vector2(left, top), new Vector2(midX, top), new Vector2(right, top),
            new Vector2(left, midY), new Vector2(right, midY),
            new Vector2(left, bottom), new Vector2(midX, bottom), new Vector2(right, bottom)
        };
    }

    public List<Vector2> GetBoundPoint()
    {
        return boundPoints;
    }
}
