/*
 * Converts a Tiled JSON map export into a compact, encrypted JSON string and rebuilds MapData from
 * that string. SaveDataToJson parses the export and stores its width and height in static fields.
 * It then turns each recognised layer into lists of small dictionaries, using LoadLayerTiled,
 * LoadCollider, LoadSpawnPos and LoadObject, and finally serializes and encrypts the result.
 * GetDataFromJson reverses this, producing TiledGroup, MapCollider and MapObjects lists. The grid
 * loaders read the static width and height, and both directions reuse the static dict, so
 * conversions must not run concurrently. Convert and Revert only add the file write and read
 * around the two string methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using EncryptStringSample;

public class ConvertMapToFile : MonoBehaviour
{
    /// <summary>
    /// Grid size in tiles. Only SaveDataToJson sets these, and LoadLayerTiled, LoadObject and
    /// CheckGroup index with them, so those loaders give correct results only after SaveDataToJson
    /// has set the current map's size.
    /// </summary>
    private static int width;
    private static int height;
    /// <summary>
    /// Replaced at the start of both SaveDataToJson and GetDataFromJson. Its contents belong to
    /// whichever call ran last.
    /// </summary>
    private static Dictionary<string, object> dict;

    //Convert tmj to map full encrypt.
    public static void Convert(string mapName, string text, string filePath)
    {
        // File.WriteAllText creates the file or replaces its previous contents with the encrypted
        // string.
        string value = SaveDataToJson(text);
        File.WriteAllText(filePath, value);
    }

    //Reverse Encrypt Map full.
    public static MapData Revert(string filePath)
    {
        // The file must contain exactly one SaveDataToJson result, because the whole text is
        // decrypted as a single string.
        string text = File.ReadAllText(filePath);
        MapData data = GetDataFromJson(text);
        return data;
    }

    //Full Map data Encrypt to Json string
    public static string SaveDataToJson(string text)
    {
        // A fresh dictionary is needed here, because dict.Add throws on a key left over from an
        // earlier conversion.
        dict = new Dictionary<string, object>();
        Dictionary<string, object> tmj = Json.Deserialize(text) as Dictionary<string, object>;
        // MiniJSON yields numbers as long or double. ToString then int.Parse accepts only whole
        // values, so fractional sizes throw here; object coordinates are read as float.
        width = int.Parse(tmj["width"].ToString());
        height = int.Parse(tmj["height"].ToString());
        dict.Add("width", width);
        dict.Add("height", height);
        Debug.Log("Width: " + width + "- height: " + height);
        // Layers are matched by exact name, and layers with other names are skipped. A missing
        // layer leaves its key out of the output, which later makes GetDataFromJson throw
        // KeyNotFoundException. Two layers with the same recognised name make dict.Add throw
        // ArgumentException.
        List<object> layers = tmj["layers"] as List<object>;
        for (int i = 0; i < layers.Count; i++)
        {
            Dictionary<string, object> layer = layers[i] as Dictionary<string, object>;
            if (layer["name"].Equals("Background"))
            {
                Debug.Log("Load Tile Layer");
                // The tile layer is stored as rectangles of equal tile ids rather than cell by
                // cell. A 3 by 2 block of id 5 becomes one entry with w 3 and h 2.
                List<TiledGroup> groupList = LoadLayerTiled(layer);
                List<object> Background = new List<object>();
                for (int j = 0; j < groupList.Count; j++)
                {
                    Dictionary<string, object> tiled = new Dictionary<string, object>();
                    tiled.Add("id", groupList[j].id);
                    tiled.Add("x", groupList[j].x);
                    tiled.Add("y", groupList[j].y);
                    tiled.Add("w", groupList[j].width);
                    tiled.Add("h", groupList[j].height);
                    Background.Add(tiled);
                }
                dict.Add("Background", Background);
            }
            if (layer["name"].Equals("Colliders"))
            {
                List<object> Collider = new List<object>();
                List<MapCollider> cList = LoadCollider(layer);
                for (int j = 0; j < cList.Count; j++)
                {
                    Dictionary<string, object> collider = new Dictionary<string, object>();
                    // The (int) cast truncates toward zero, so x 12.7 is stored as 12 and -3.5 as
                    // -3. Polygon points below are truncated the same way, so fractional pixel
                    // positions are lost.
                    collider.Add("x", (int)cList[j].pos.x);
                    collider.Add("y", (int)cList[j].pos.y);
                    List<object> Points = new List<object>();
                    for (int k = 0; k < cList[j].points.Count; k++)
                    {
                        Dictionary<string, object> point = new Dictionary<string, object>();
                        point.Add("x", (int)cList[j].points[k].x);
                        point.Add("y", (int)cList[j].points[k].y);
                        Points.Add(point);
                    }
                    collider.Add("points", Points);
                    Collider.Add(collider);
                }
                dict.Add("Colliders", Collider);
            }
            if (layer["name"].Equals("Objects"))
            {
                List<object> Object = new List<object>();
                List<MapObjects> oList = LoadObject(layer);
                for (int j = 0; j < oList.Count; j++)
                {
                    Dictionary<string, object> mapObject = new Dictionary<string, object>();
                    mapObject.Add("id", oList[j].id);
                    mapObject.Add("x", (int)oList[j].pos.x);
                    mapObject.Add("y", (int)oList[j].pos.y);
                    Object.Add(mapObject);
                }
                dict.Add("Objects", Object);
            }
            if (layer["name"].Equals("SpawnPos"))
            {
                List<object> SpawnPos = new List<object>();
                // Spawn positions come from an object layer and carry each object's name, unlike
                // Objects and Deco, which are tile grids.
                List<MapObjects> soList = LoadSpawnPos(layer);
                for (int j = 0; j < soList.Count; j++)
                {
                    Dictionary<string, object> spawnPos = new Dictionary<string, object>();
                    spawnPos.Add("id", soList[j].id);
                    spawnPos.Add("x", (int)soList[j].pos.x);
                    spawnPos.Add("y", (int)soList[j].pos.y);
                    spawnPos.Add("name", soList[j].name);
                    SpawnPos.Add(spawnPos);
                }
                dict.Add("SpawnPos", SpawnPos);
            }
            if (layer["name"].Equals("Deco"))
            {
                List<object> Deco = new List<object>();
                // Deco is read with the same grid loader as Objects, so each non-empty cell
                // becomes one entry at its column and row.
                List<MapObjects> deList = LoadObject(layer);
                for (int j = 0; j < deList.Count; j++)
                {
                    Dictionary<string, object> mapObject = new Dictionary<string, object>();
                    mapObject.Add("id", deList[j].id);
                    mapObject.Add("x", (int)deList[j].pos.x);
                    mapObject.Add("y", (int)deList[j].pos.y);
                    Deco.Add(mapObject);
                }
                dict.Add("Deco", Deco);
            }
        }
        string str = Json.Serialize(dict);
        Debug.Log(str);
        // GetDataFromJson decrypts with this same key string, so the two must stay identical or
        // existing map files stop loading.
        string cStr = StringCipher.Encrypt(str, "MAP_CIPHER_PASSWORD");
        Debug.Log(cStr);
        return cStr;
    }

    //Get Data from encrypted Json data
    public static MapData GetDataFromJson(string jsonData)
    {
        MapData data = new MapData();
        // A wrong key or altered file fails here, before any JSON is read.
        string str = StringCipher.Decrypt(jsonData, "MAP_CIPHER_PASSWORD");
        dict = Json.Deserialize(str) as Dictionary<string, object>;
        // The size goes into MapData only. The static width and height keep whatever the last
        // SaveDataToJson call set.
        data.width = int.Parse(dict["width"].ToString());
        data.height = int.Parse(dict["height"].ToString());
        List<object> Background = dict["Background"] as List<object>;
        for (int i = 0; i < Background.Count; i++)
        {
            Dictionary<string, object> group = Background[i] as Dictionary<string, object>;
            int id = int.Parse(group["id"].ToString());
            Vector2 pos = new Vector2();
            pos.x = int.Parse(group["x"].ToString());
            pos.y = int.Parse(group["y"].ToString());
            Vector2 size = new Vector2();
            size.x = int.Parse(group["w"].ToString());
            size.y = int.Parse(group["h"].ToString());
            // The size passes through a Vector2 and is cast back to int. The stored values are
            // whole numbers, so the cast loses nothing.
            TiledGroup tile = new TiledGroup(id, pos, (int)size.x, (int)size.y);
            data.listTileGroup.Add(tile);
        }
        List<object> Collider = dict["Colliders"] as List<object>;

        for (int i = 0; i < Collider.Count; i++)
        {
            MapCollider mapCollider = new MapCollider();
            Dictionary<string, object> collider = Collider[i] as Dictionary<string, object>;
            Vector2 pos = new Vector2();
            pos.x = int.Parse(collider["x"].ToString());
            // y uses float.Parse while x uses int.Parse. Both accept the integer text that
            // SaveDataToJson writes.
            pos.y = float.Parse(collider["y"].ToString());
            mapCollider.pos = pos;
            List<object> points = collider["points"] as List<object>;
            for (int k = 0; k < points.Count; k++)
            {
                Vector2 point = new Vector2();
                Dictionary<string, object> p = points[k] as Dictionary<string, object>;
                point.x = int.Parse(p["x"].ToString());
                point.y = int.Parse(p["y"].ToString());
                mapCollider.points.Add(point);
            }
            data.listCollider.Add(mapCollider);
        }
        // Each of these reads expects a key that SaveDataToJson wrote only when the matching layer
        // existed in the source map.
        List<object> Objects = dict["Objects"] as List<object>;
        for (int i = 0; i < Objects.Count; i++)
        {
            MapObjects mapObject = new MapObjects();
            Dictionary<string, object> obj = Objects[i] as Dictionary<string, object>;
            mapObject.id = int.Parse(obj["id"].ToString());
            Vector2 pos = new Vector2();
            pos.x = int.Parse(obj["x"].ToString());
            pos.y = int.Parse(obj["y"].ToString());
            mapObject.pos = pos;
            data.listMapObject.Add(mapObject);
        }
        List<object> SpawnPos = dict["SpawnPos"] as List<object>;
        for (int i = 0; i < SpawnPos.Count; i++)
        {
            MapObjects mapObject = new MapObjects();
            Dictionary<string, object> sp = SpawnPos[i] as Dictionary<string, object>;
            mapObject.id = int.Parse(sp["id"].ToString());
            Vector2 pos = new Vector2();
            pos.x = int.Parse(sp["x"].ToString());
            pos.y = int.Parse(sp["y"].ToString());
            mapObject.name = sp["name"].ToString();
            mapObject.pos = pos;
            data.listSpawnPos.Add(mapObject);
        }
        List<object> Deco = dict["Deco"] as List<object>;
        for (int i = 0; i < Deco.Count; i++)
        {
            MapObjects mapObject = new MapObjects();
            Dictionary<string, object> obj = Deco[i] as Dictionary<string, object>;
            mapObject.id = int.Parse(obj["id"].ToString());
            Vector2 pos = new Vector2();
            pos.x = int.Parse(obj["x"].ToString());
            pos.y = int.Parse(obj["y"].ToString());
            mapObject.pos = pos;
            data.listMapDeco.Add(mapObject);
        }
        Debug.Log("Deco: " + data.listMapDeco.Count);
        return data;
    }

    #region AutoConvert
    /// <summary>
    /// Copies the layer's data array to ints, then scans it row by row in row-major order, with
    /// cell (x, y) at index y * width + x. The array must hold at least width * height entries, or
    /// the indexing throws.
    /// </summary>
    private static List<TiledGroup> LoadLayerTiled(Dictionary<string, object> node)
    {
        List<TiledGroup> listGroup = new List<TiledGroup>();
        List<object> data = node["data"] as List<object>;
        int[] _data = new int[data.Count];
        for (int i = 0; i < _data.Length; i++)
        {
            _data[i] = int.Parse(data[i].ToString());
        }
        Debug.Log(_data.Length);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Zero marks an empty cell. CheckGroup zeroes every cell it groups, so later
                // iterations skip those cells and each tile belongs to exactly one rectangle.
                if (_data[y * width + x] != 0)
                {
                    TiledGroup tile = CheckGroup(x, y, _data[y * width + x], ref _data);
                    if (tile != null)
                    {
                        listGroup.Add(tile);
                    }
                }
            }
        }
        return listGroup;
    }
    /// <summary>
    /// Greedily grows a rectangle from (x, y): first rightward while the id repeats, then downward
    /// while the whole span of each next row matches. For example, with width 4, rows [5,5,5,0],
    /// [5,5,5,0], [5,0,0,0] and a start at (0,0), the width is 3; row 1 matches and row 2 fails at
    /// column 1, giving a 3 by 2 group. The cell (0,2) is later grouped as 1 by 1. data is changed
    /// in place by passing it with ref.
    /// </summary>
    private static TiledGroup CheckGroup(int x, int y, int id, ref int[] data)
    {
        int tileWidth = 0;
        int tempWidth = x;
        //Check horizontal
        for (int i = x + 1; i < width; i++)
        {
            if (data[y * width + i] == id)
            {
                tempWidth = i;
            }
            else
            {
                break;
            }
        }
        tileWidth = tempWidth - x + 1;

        int tileHeight = 0;
        // tempWidth is reused here to hold the last row index that fully matched. It starts at y,
        // so a single-row group gets height 1.
        tempWidth = y;
        bool check = true;
        for (int i = y + 1; i < height; i++)
        {
            if (check)
            {
                for (int j = x; j < x + tileWidth; j++)
                {
                    if (data[i * width + j] != id)
                    {
                        check = false;
                        break;
                    }
                }
                if (check)
                {
                    tempWidth = i;
                }
            }
            else
            {
                // check turns false inside a row, and the loop exits on the next pass, so rows
                // below a failing row are never examined.
                break;
            }
        }

        if (tempWidth >= y)
        {
            tileHeight = tempWidth - y + 1;
            TiledGroup tile = new TiledGroup(id, new Vector2(x, y), tileWidth, tileHeight);
            for (int i = y; i < y + tileHeight; i++)
            {
                for (int j = x; j < x + tileWidth; j++)
                {
                    // Clearing the covered cells keeps LoadLayerTiled from starting an overlapping
                    // group inside this rectangle.
                    data[i * width + j] = 0;
                }
            }
            return tile;
        }
        return null;
    }

    /// <summary>
    /// Reads each object's position and polygon vertices as floats. The vertices are kept as given
    /// in the export and are not offset by pos.
    /// </summary>
    private static List<MapCollider> LoadCollider(Dictionary<string, object> node)
    {
        List<MapCollider> listCollider = new List<MapCollider>();
        List<object> objects = node["objects"] as List<object>;
        for (int i = 0; i < objects.Count; i++)
        {
            Dictionary<string, object> collider = objects[i] as Dictionary<string, object>;
            MapCollider mapCollider = new MapCollider();
            Vector2 pos = new Vector2();
            pos.x = float.Parse(collider["x"].ToString());
            pos.y = float.Parse(collider["y"].ToString());
            mapCollider.pos = pos;
            List<object> points = collider["polygon"] as List<object>;
            for (int k = 0; k < points.Count; k++)
            {
                Dictionary<string, object> p = points[k] as Dictionary<string, object>;
                Vector2 v = new Vector2();
                v.x = float.Parse(p["x"].ToString());
                v.y = float.Parse(p["y"].ToString());
                mapCollider.points.Add(v);
            }
            listCollider.Add(mapCollider);
        }

        return listCollider;
    }
    /// <summary>
    /// Reads position and name from each object.
    /// </summary>
    private static List<MapObjects> LoadSpawnPos(Dictionary<string, object> node)
    {
        // id is never assigned here, so the id that SaveDataToJson writes for a spawn point is
        // whatever MapObjects starts with.
        List<MapObjects> listObject = new List<MapObjects>();
        List<object> objects = node["objects"] as List<object>;
        for (int i = 0; i < objects.Count; i++)
        {
            Dictionary<string, object> pos = objects[i] as Dictionary<string, object>;
            MapObjects final = new MapObjects();
            Vector2 v = new Vector2();
            v.x = float.Parse(pos["x"].ToString());
            v.y = float.Parse(pos["y"].ToString());
            final.pos = v;
            final.name = pos["name"].ToString();
            listObject.Add(final);
        }
        return listObject;
    }
    /// <summary>
    /// Unlike the background layer, cells are not grouped: every non-zero cell becomes its own
    /// object, with its id and its column and row as pos. This means positions are grid cells, not
    /// pixels.
    /// </summary>
    private static List<MapObjects> LoadObject(Dictionary<string, object> node)
    {
        List<MapObjects> listObject = new List<MapObjects>();
        List<object> data = node["data"] as List<object>;
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (int.Parse(data[i * width + j].ToString()) != 0)
                {
                    MapObjects mapObject = new MapObjects();
                    mapObject.id = int.Parse(data[i * width + j].ToString());
                    mapObject.pos = new Vector2(j, i);
                    listObject.Add(mapObject);
                }
            }
        }
        return listObject;
    }
    #endregion
}
