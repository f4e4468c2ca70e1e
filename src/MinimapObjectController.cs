/*
 * Builds minimap arrows for every CharacterMoveController in the scene. ActiveMap returns the old
 * arrows to SimplePool, clears the lists, finds the local player through GameManager and spawns
 * one arrow per character through AddObjectMove. Characters on layer 8 get a player-style arrow
 * and are listed as allies; all others get an enemy arrow. Each arrow is parented here at the
 * centre with unit scale and then tracks its character on its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinimapObjectController : MonoBehaviour
{
    [SerializeField] private PvP_MiniMapObject playerArrowPrefab;
    [SerializeField] private PvP_MiniMapObject enemyArrowPrefab;
    public CharacterMoveController playerMove;
    /// <summary>
    /// Holds the characters that already have an arrow, so AddObjectMove ignores a second call for
    /// the same one.
    /// </summary>
    public List<CharacterMoveController> listCharacterMoveController = new List<CharacterMoveController>();
    private PvP_MiniMapObject obj = null;

    public List<PvP_MiniMapObject> listAllies = new List<PvP_MiniMapObject>();

    public List<PvP_MiniMapObject> listEnemies = new List<PvP_MiniMapObject>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddObjectMove(CharacterMoveController characterMoveController)
    {
        if(!listCharacterMoveController.Contains(characterMoveController))
        {
            // Layer 8 marks the player's side; only the character equal to playerMove is flagged
            // as the player, so its arrow turns but stays at the centre.
            if(characterMoveController.gameObject.layer == 8)
            {
                obj = SimplePool.Spawn(playerArrowPrefab);
                // playerMove must be set first, as ActiveMap does, because every arrow measures
                // its offset from it.
                obj.SetupTarget(characterMoveController, playerMove, characterMoveController == playerMove);

                listAllies.Add(obj);
            }
            else
            {
                obj = SimplePool.Spawn(enemyArrowPrefab);
                obj.SetupTarget(characterMoveController, playerMove, false);

                listEnemies.Add(obj);
            }

            listCharacterMoveController.Add(characterMoveController);

            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }
    }

    public void ActiveMap()
    {
        CharacterMoveController[] listPlayer = Object.FindObjectsOfType<CharacterMoveController>();

        Debug.Log("Number Player: " + listPlayer.Length);

        // The arrows from a previous build go back to the pool before the lists are cleared.
        foreach (PvP_MiniMapObject arrow in listAllies)
        {
            if (arrow != null) SimplePool.Despawn(arrow.gameObject);
        }
        foreach (PvP_MiniMapObject arrow in listEnemies)
        {
            if (arrow != null) SimplePool.Despawn(arrow.gameObject);
        }
        listAllies.Clear();
        listEnemies.Clear();
        listCharacterMoveController.Clear();

        // playerMove is assigned before the loop because AddObjectMove passes it to every arrow
        // and compares each character against it.
        playerMove = Singleton<GameManager>.Instance.player.GetComponent<CharacterMoveController>();

        foreach (CharacterMoveController player in listPlayer)
        {
            AddObjectMove(player);
        }
    }
}
