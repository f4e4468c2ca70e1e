/*
 * Keeps a grid of brush sprites and lights the ones around each player. Each frame it puts last
 * frame's lit brushes back to white, then lights the cell under every active player and the cells
 * in a square of viewRange around it, leaving out the four corners. Alpha grows with Manhattan
 * distance. Enemies standing in a brush that no player lit are hidden and otherwise shown, and
 * their last shown position is stored. Players' direction markers fade while they stand in any
 * brush. The grid is built by InitBrushArray and SetBrush, and characters join through
 * AddObjectMove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SocialPlatforms.Impl;

public class MapBrushManager : Singleton<MapBrushManager>
{
    /// <summary>
    /// Indexed [x, y] by grid cell; a null cell has no brush.
    /// </summary>
    public SpriteRenderer[,] brushes;

    private CharacterMoveController character;
    public List<CharacterMoveController> listPlayer = new List<CharacterMoveController>();
    public List<CharacterMoveController> listEnemy = new List<CharacterMoveController>();
    /// <summary>
    /// Kept in step with listEnemy by index; holds each enemy's position from the last frame it was
    /// shown.
    /// </summary>
    public List<Vector3> listEnemyPos = new List<Vector3>();
    public List<SpriteRenderer> listBrushActive;

    /// <summary>
    /// Layer 8 registers a player and layer 11 an enemy; other layers and repeats are ignored. An
    /// enemy's position is added together with it, so both lists keep the same index.
    /// </summary>
    public void AddObjectMove (CharacterMoveController characterMoveController) {
        int id = characterMoveController.gameObject.layer;
        if(id == 8) {
            if (!(listPlayer.Contains(characterMoveController))) {
                listPlayer.Add(characterMoveController);
            }
        } else if (id == 11) {
            if (!(listEnemy.Contains(characterMoveController))) {
                listEnemy.Add(characterMoveController);
                listEnemyPos.Add(characterMoveController.transform.position);
            }
        }
    }
    private int viewRange;
    private int width;
    private int height;
    private Color colorBrushActive;
    public float maxAlphaColor;
    public float minAlphaColor;
    private float alphaEachDistance;

    private Vector2 lastPos = new Vector2(-1, -1);


    private void Awake() {
        viewRange = GameConst.VIEW_RANGE;
        listBrushActive = new List<SpriteRenderer>();
        colorBrushActive = Color.white;
        colorBrushActive.a = minAlphaColor;
        // Alpha added per unit of Manhattan distance. With min 0.2, max 1 and viewRange 2, the
        // step is 0.8 / 4 = 0.2. Because corners at distance 4 are skipped, the highest alpha used
        // is 0.2 + 3 * 0.2 = 0.8.
        alphaEachDistance = (maxAlphaColor - minAlphaColor) / (2 * viewRange);
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Has to run before SetBrush or any lookup, since those index this array.
    /// </summary>
    public void InitBrushArray (int mapWidth, int mapHeight) {
        width = mapWidth;
        height = mapHeight;
        brushes = new SpriteRenderer[mapWidth, mapHeight];
    }

    public void SetBrush (int x, int y, SpriteRenderer brush ) {
        brushes[x, y] = brush;
    }

    Vector3 distance = default;
    float range = default;

    // Update is called once per frame
    void Update()
    {
        if (listPlayer.Count == 0) {
            return;
        }
        // Undoes last frame's lighting before the new set is built.
        for (int i = 0; i < listBrushActive.Count; i++) {
                if (listBrushActive[i] != null)
                    listBrushActive[i].color = Color.white;
        }
        listBrushActive.Clear();
        for (int i = 0; i < listPlayer.Count; i++) {
            character = listPlayer[i];
            if (character != null && character.gameObject.activeInHierarchy) {
                Vector2 pos = character.transform.position;
                // World position to grid cell for a map centred on the origin with unit cells.
                // With width 20, x = 0.2 gives RoundToInt(9.7) = 10.
                int characX = Mathf.RoundToInt(pos.x + width / 2f - 0.5f);
                int characY = Mathf.RoundToInt(pos.y + height / 2f - 0.5f);
                
                // The centre cell is added only once, even when several players share it.
                if (brushes[characX, characY] != null && !listBrushActive.Contains(brushes[characX, characY])) {
                    listBrushActive.Add(brushes[characX, characY]);
                    colorBrushActive.a = minAlphaColor;
                    brushes[characX, characY].color = colorBrushActive;
                }
                for (int j = -viewRange; j<= viewRange; j++) {
                    for (int k = -viewRange; k <= viewRange; k++) {
                        if (j != 0 || k != 0) {
                            // Skips the four corner cells, where |j| + |k| equals 2 * viewRange.
                            if (Mathf.Abs(j) + Mathf.Abs(k) != 2 * viewRange)
                                if (characX + j >= 0 && characY + k >= 0 &&
                                    characX + j < width && characY + k < height && brushes[characX + j, characY + k] != null) {
                                        listBrushActive.Add(brushes[characX + j, characY + k]);
                                        // With min 0.2 and a step of 0.2, a cell at offset (1,-2)
                                        // gets alpha 0.2 + 3 * 0.2 = 0.8.
                                        colorBrushActive.a = minAlphaColor + (Mathf.Abs(j) + Mathf.Abs(k)) * alphaEachDistance;
                                        brushes[characX + j, characY + k].color = colorBrushActive;
                                }
                        }
                    }
                }
            }
        }
        if (listEnemy.Count == 0) {
            return;
        }
        for (int i = 0; i < listEnemy.Count; i++) {
            if (listEnemy[i] == null) {
                return;
            }
            // Only brushes that no player lit this frame hide an enemy, so an enemy near a player
            // stays shown.
            if (IsObjectInBrush(listEnemy[i].transform)) {
                listEnemy[i].MainController.RendersController.HideAllRenders();
            } else {
                listEnemy[i].MainController.RendersController.ShowAllRenders();
                listEnemyPos[i] = listEnemy[i].transform.position;
            }
        }
        for (int i = 0; i < listPlayer.Count; i++) {
            if (listPlayer[i] == null) {
                return;
            }
            // colorBrushActive is reused as a white colour, with alpha 0.1 inside a brush and 1
            // outside.
            if (IsPlayerInBrush(listPlayer[i].transform)) {
                colorBrushActive.a = 0.1f;
            } else {
                colorBrushActive.a = 1;
            }

            listPlayer[i].objectMoveDirection.color = colorBrushActive;
        }
    }

    /// <summary>
    /// Samples the cell from the y offset by OFFSET_CHARACTER, using +0.5 where Update uses -0.5.
    /// It returns true only for a brush not lit this frame, so the answer depends on Update's
    /// latest pass.
    /// </summary>
    public bool IsObjectInBrush (Transform obj) {
        Vector2 pos = obj.position;
        int objX = Mathf.RoundToInt(pos.x + width / 2f - 0.5f);
        int objY = Mathf.RoundToInt(pos.y + height / 2f + GameConst.OFFSET_CHARACTER + 0.5f);
        if (brushes[objX, objY] != null && !listBrushActive.Contains(brushes[objX, objY])) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same cell as IsObjectInBrush, but any brush counts, lit or not.
    /// </summary>
    public bool IsPlayerInBrush (Transform obj) {
        Vector2 pos = obj.position;
        int objX = Mathf.RoundToInt(pos.x + width / 2f - 0.5f);
        int objY = Mathf.RoundToInt(pos.y + height / 2f + GameConst.OFFSET_CHARACTER + 0.5f);
        if (brushes[objX, objY] != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Characters on the same layer always see each other. Otherwise the second is unseen beyond
    /// RADAR_RANGE, measured in x and y only, or while it stands in an unlit brush.
    /// </summary>
    public bool CheckSeeOtherPlayer (GameObject firstCharacter, GameObject secondCharacter) {
        if(firstCharacter.gameObject.layer == secondCharacter.gameObject.layer) {
            return true;
        }

        distance = secondCharacter.transform.position - firstCharacter.transform.position;
        distance.z = 0;
        range = distance.magnitude;

        if (range > GameConst.RADAR_RANGE) {
            return false;
        }

        if(IsObjectInBrush(secondCharacter.transform)) {
            return false;        
        }

        return true;
    }

    public void ShowBrushWithObject (CharacterMoveController objectMove) {
        Vector2 pos = objectMove.transform.position;
        int objX = Mathf.RoundToInt(pos.x) + (int) (width / 2);
        int objY = Mathf.RoundToInt(pos.y) + (int) (height / 2);
    }
}
