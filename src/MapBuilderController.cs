/*
 * Builds a level from a JSON map asset. Init stores the asset and runs LoadMap, which parses the
 * data and sets the camera bounds. LoadMap then creates tile groups, collider paths and objects,
 * registering brushes with the brush manager, then decorations and, optionally, spawn points.
 * After LoadMap the pathfinding reader is given this builder. Map coordinates are shifted so the
 * map is centred on the origin; objects have their row negated into world y, and their z is
 * derived from row and column.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class MapBuilderController : Singleton<MapBuilderController>
{
    TextAsset mapFile;
    public Transform tiledParent;
    public Transform objParent;
    public PolygonCollider2D polygonCollider;
    public MapBrushManager brushManager;
    MapData mapData;

    private GameObject[] tiledPrefabs;
    public MapCollection collection;

    /// <summary>
    /// Divisor that turns the pixel coordinates of colliders and spawn points into world units;
    /// tiles and objects are already in cells.
    /// </summary>
    public float pixelPerUnits = 66;

    public ProCamera2DNumericBoundaries cameraBounder;
    /// <summary>
    /// Start far out and are pulled in by LoadColliders to the innermost collider point on each
    /// side.
    /// </summary>
    public float borderTop = 100;
    public float borderBottom = -100;
    public float borderRight = 100;
    public float borderLeft = -100;

    public bool isLoadSpawnPos = false;
    /// <summary>
    /// LoadMap runs before MapFindingReader is given this builder.
    /// </summary>
    public void Init (TextAsset mapFile) {
        this.mapFile = mapFile;
        LoadMap();
        MapFindingReader.Instance.LoadMapData(this);
    }

    private bool isInitMap = false;
    public void LoadMap () {
        string jsonMap = mapFile.text;
        mapData = ConvertMapToFile.GetDataFromJson(jsonMap);

        Debug.Log("Map Data: " + mapData.width + "x" + mapData.height);


        // Bounds span the map around the origin, shifted by -0.5 on x. With width 30 they run from
        // -15.5 to 14.5.
        cameraBounder.RightBoundary = mapData.width / 2f - 0.5f;
        cameraBounder.TopBoundary = mapData.height / 2f;
        cameraBounder.BottomBoundary = -mapData.height / 2f;
        cameraBounder.LeftBoundary = -mapData.width / 2f - 0.5f;

        // Prefab ids in the map data start at 1, so id 1 maps to tiledPrefabs[0].
        tiledPrefabs = collection.tiledPrefabs;

        LoadLayerTiled();
        LoadColliders();
        LoadObjects();
        LoadDeco();
        if (isLoadSpawnPos) {
            LoadSpawnPos();
        }
    }

    private void LoadLayerTiled () {
        for (int i = 0; i < mapData.listTileGroup.Count; i++) {
            TiledGroup tiledGroup = mapData.listTileGroup[i];
            GameObject obj = Instantiate(tiledPrefabs[tiledGroup.id-1]);
            obj.transform.parent = tiledParent;
            // Unity applies SpriteRenderer.size only in Sliced or Tiled draw mode, which lets one
            // sprite cover the whole group.
            obj.GetComponent<SpriteRenderer>().size = new Vector2(tiledGroup.width, tiledGroup.height);
            // Centres the group, then shifts by half the map. On a 20x20 map, a group at (1,1) of
            // size 4x2 lands at (1,1) + (1,0) - (10,10) = (-8,-9).
            obj.transform.position = new Vector2(tiledGroup.x, tiledGroup.y) + new Vector2(tiledGroup.width / 2f - 1, tiledGroup.height / 2f - 1) - new Vector2(mapData.width / 2f, mapData.height / 2f);
        }
    }
    private void LoadColliders () {
        for (int i = 0; i < mapData.listCollider.Count; i++) {
            MapCollider mapCollider = mapData.listCollider[i];
            // Each path is the collider origin plus its points, in pixels, then shifted by half
            // the map. With ppu 66 on a 20x20 map, pos (66,132) and point (33,0) give (1.5,2) -
            // (10,10) = (-8.5,-8).
            float x = mapCollider.pos.x / pixelPerUnits;
            float y = mapCollider.pos.y / pixelPerUnits;

            Vector2[] vectors = new Vector2[mapCollider.points.Count];
            for (int j = 0; j < vectors.Length; j++) {
                vectors[j] = new Vector2(mapCollider.points[j].x / pixelPerUnits + x, y + mapCollider.points[j].y / pixelPerUnits)
                                - new Vector2(mapData.width / 2f, mapData.height / 2f);

                // A negative x raises borderLeft toward zero, and x of 0 or more lowers
                // borderRight, so each border ends at the collider point nearest the origin on
                // that side; y is handled the same way.
                if (vectors[j].x < 0) {
                    if (vectors[j].x > borderLeft) {
                        borderLeft = vectors[j].x;
                    }
                } else {
                    if (vectors[j].x < borderRight) {
                        borderRight = vectors[j].x;
                    }
                }

                if (vectors[j].y < 0) {
                    if (vectors[j].y > borderBottom) {
                        borderBottom = vectors[j].y;
                    }
                } else {
                    if (vectors[j].y < borderTop) {
                        borderTop = vectors[j].y;
                    }
                }
            }
            // Path index i matches the collider's place in the list.
            polygonCollider.SetPath(i, vectors);
        }
    }

    private void LoadObjects () {
        // The brush grid is sized before any object can register a brush in it.
        brushManager.InitBrushArray(mapData.width, mapData.height);
        for (int i = 0; i < mapData.listMapObject.Count; i++) {
            MapObjects mapObjects = mapData.listMapObject[i];
            GameObject obj = Instantiate(tiledPrefabs[mapObjects.id-1]);
            obj.transform.parent = objParent;
            // Keeps x, negates the row into y, and sets z to minus the row plus 0.01 per column,
            // so depth follows row first and column second. On a 20x20 map, pos (3,5) gives
            // (-6.5,4.5,4.53).
            obj.transform.position = new Vector3(mapObjects.pos.x, -mapObjects.pos.y, -mapObjects.pos.y + mapObjects.pos.x * 0.01f)
                                        - new Vector3(mapData.width / 2f - 0.5f, -mapData.height / 2f + 0.5f, -mapData.height / 2f + 0.5f);
            obj.name = tiledPrefabs[mapObjects.id-1].name + mapObjects.pos.x + "_" + mapObjects.pos.y;

            if (obj.tag.Equals("Brush")) {
                // The brush is stored at column x and row height minus y, matching how
                // MapBrushManager turns world positions back into cells.
                brushManager.SetBrush((int) mapObjects.pos.x, mapData.height - (int) mapObjects.pos.y, obj.GetComponent<SpriteRenderer>());
                // Moves brushes 0.1 toward negative z from where other objects at that cell sit.
                obj.transform.position += new Vector3(0, 0, -0.1f);
            }

            if (obj.tag.Equals("Bounder")) {
            }
        }
    }

    private void LoadDeco () {
        for (int i = 0; i < mapData.listMapDeco.Count; i++) {
            MapObjects mapObjects = mapData.listMapDeco[i];
            GameObject obj = Instantiate(tiledPrefabs[mapObjects.id-1]);
            obj.transform.parent = objParent;
            obj.transform.position = new Vector3(mapObjects.pos.x, -mapObjects.pos.y, -mapObjects.pos.y + mapObjects.pos.x * 0.01f)
                                        - new Vector3(mapData.width / 2f - 0.5f, -mapData.height / 2f + 0.5f, -mapData.height / 2f + 0.5f);
            obj.name = tiledPrefabs[mapObjects.id-1].name + mapObjects.pos.x + "_" + mapObjects.pos.y;
        }
    }

    /// <summary>
    /// Names such as "Player1" or "Enemy2" hold a 1-based index into PvPManager's left or right
    /// spawn list. Any name without "Player" is read as an enemy, and Int32.Parse throws if text
    /// other than the number remains. Positions are in pixels, y is moved up one row, and z equals
    /// -y with no column term.
    /// </summary>
    private void LoadSpawnPos () {
        for (int i = 0; i < mapData.listSpawnPos.Count; i++) {
            MapObjects spawnPos = mapData.listSpawnPos[i];
            string name = spawnPos.name;
            int id;
            float x = spawnPos.pos.x / pixelPerUnits;
            float y = spawnPos.pos.y / pixelPerUnits - 1;
            if (name.Contains("Player")) {
                id = Int32.Parse(name.Replace("Player", string.Empty));
                PvPManager.Instance.SpawnPosLefts[id - 1].position = new Vector3(x, -y, -y)
                                        - new Vector3(mapData.width / 2f - 0.5f, -mapData.height / 2f + 0.5f, -mapData.height / 2f + 0.5f);
            } else {
                id = Int32.Parse(name.Replace("Enemy", string.Empty));
                PvPManager.Instance.SpawnPosRights[id - 1].position = new Vector3(x, -y, -y)
                                        - new Vector3(mapData.width / 2f - 0.5f, -mapData.height / 2f + 0.5f, -mapData.height / 2f + 0.5f);
            }
        }
    }

    public Vector2[] GetBounder () {
        Vector2[] bounder = new Vector2[4];

        return bounder;
    }
}
