/*
 * Spawns copies of the hero prefab. A player copy is handed to GameManager and the controller HUD
 * is shown; an enemy copy goes on the Enemy layer.
 */
using UnityEngine;

public class GameSceneController : MonoBehaviour
{

    public GameObject heroPrefab;
    public Transform[] spawnPos;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void SpawnHero(Vector3 pos)
    {
        GameObject hero = Instantiate(heroPrefab);
        // z copies y, so (3, -2, 0) becomes (3, -2, -2) and depth follows vertical position.
        pos.z = pos.y;
        hero.transform.position = pos;
        GameManager.Instance.SetPlayer(hero);
        GUIManager.Instance.HUD_Cotroller.SetActive(true);
    }

    void SpawnEnemy(Vector3 pos)
    {
        GameObject hero = Instantiate(heroPrefab);
        pos.z = pos.y;
        hero.transform.position = pos;
        hero.layer = LayerMask.NameToLayer("Enemy");
    }
}
