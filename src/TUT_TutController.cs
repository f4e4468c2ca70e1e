using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial match, one step after another with the NPC telling what to do: walk to the marker,
/// shoot the standing dummies, shoot the moving dummy, then defeat the enemy bots. It then marks
/// tutorial 1 complete and returns to the lobby.
/// </summary>
public class TUT_TutController : MonoBehaviour
{
    public TUT_NPCPopup popupNPC;
    public string[] stringTut;
    public TUT_MovePosition movePosition;
    public TUT_Dummy[] dummies;
    public TUT_DummyMove dummyMove;
    public int[] enemyHeroes;
    public Transform[] enemyPoints;
    public float timeBackToLobby = 3;

    const int STEP_MOVE = 0, STEP_DUMMY = 1, STEP_DUMMY_MOVE = 2, STEP_FIGHT = 3, STEP_DONE = 4;
    private int step = -1;
    private int dummyAlive;
    private List<CharacterMainController> enemies = new List<CharacterMainController>();

    void Start()
    {
        movePosition.gameObject.SetActive(false);
        foreach (TUT_Dummy dummy in dummies)
        {
            dummy.gameObject.SetActive(false);
        }
        dummyMove.gameObject.SetActive(false);
        NextStep();
    }

    void NextStep()
    {
        step++;
        if (step < stringTut.Length)
        {
            popupNPC.gameObject.SetActive(true);
            popupNPC.ShowPopup(stringTut[step], false, 0);
        }
        switch (step)
        {
            case STEP_MOVE:
                movePosition.gameObject.SetActive(true);
                movePosition.SetPos(movePosition.transform.position);
                movePosition.actionCompletePos = OnMoveComplete;
                break;
            case STEP_DUMMY:
                dummyAlive = dummies.Length;
                foreach (TUT_Dummy dummy in dummies)
                {
                    ShowDummy(dummy);
                }
                break;
            case STEP_DUMMY_MOVE:
                // The path on the moving dummy plays when it is shown.
                dummyAlive = 1;
                dummyMove.gameObject.SetActive(true);
                ShowDummy(dummyMove.GetComponentInChildren<TUT_Dummy>(true));
                break;
            case STEP_FIGHT:
                // Offline bots stand still and shoot back (GameRule_Tut keeps them so).
                for (int i = 0; i < enemyHeroes.Length; i++)
                {
                    CharacterMainController enemy = PvPManager.Instance.SpawnOfflineBot(enemyHeroes[i], i, PvPGameConfig.PlayerProperties_Me.infor);
                    PvPManager.Instance.SpawnCharacter(enemy);
                    enemy.transform.position = enemyPoints[i].position;
                    enemies.Add(enemy);
                }
                CheckEnemyTeamDown();
                break;
            case STEP_DONE:
                DataManager.CompleteTut(1);
                StartCoroutine(DoBackToLobby());
                break;
        }
    }

    /// <summary>
    /// A dummy's health only counts down: its BaseHealth has no character behind it.
    /// </summary>
    void ShowDummy(TUT_Dummy dummy)
    {
        BaseHealth health = dummy.baseHealth;
        health.currentHealth = health.initHealth;
        health.CanTakeDamage = true;
        dummy.textHealth.text = health.initHealth.ToString();
        health.onTakeDamage = (damage, objectDamage) =>
        {
            health.currentHealth = Mathf.Max(0, health.currentHealth - damage);
            dummy.textHealth.text = ((int)health.currentHealth).ToString();
            if (health.currentHealth <= 0)
            {
                health.onDie();
            }
        };
        dummy.onDie = OnDummyDie;
        dummy.gameObject.SetActive(true);
    }

    void OnMoveComplete()
    {
        // Fires every frame the player stands on the marker, so it is detached at once.
        movePosition.actionCompletePos = null;
        movePosition.gameObject.SetActive(false);
        NextStep();
    }

    void OnDummyDie()
    {
        dummyAlive--;
        if (dummyAlive <= 0)
        {
            NextStep();
        }
    }

    public void OnCharacterDie(GameEvent.PvPEvent.CharacterDie obj)
    {
        if (step == STEP_FIGHT && enemies.Contains(obj.character))
        {
            CheckEnemyTeamDown();
        }
    }

    /// <summary>
    /// Enemies stay down in the tutorial, so the fight ends once none of them is active.
    /// </summary>
    void CheckEnemyTeamDown()
    {
        foreach (CharacterMainController enemy in enemies)
        {
            if (enemy.gameObject.activeSelf)
                return;
        }
        NextStep();
    }

    IEnumerator DoBackToLobby()
    {
        yield return Yielders.Get(timeBackToLobby);
        PhotonNetwork.Disconnect();
        GameContext.LoadLevelAsyn("LobbyGame");
    }
}
