/*
 * Runs a candy-collecting mode. The master client spawns a candy near SpawnPoint every 5–9 seconds
 * whenever fewer than three are on the ground, and each client records which candy IDs each
 * character picked up. Touching a candy moves its ID into that player's list and despawns it on
 * every client. Dying scatters the held IDs back out as new candies. Spawns go out by RPC to all
 * clients, so list_currentCandy mirrors the active pooled objects, and UpdateRule prunes entries
 * whose objects are gone.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameRule_CandyMode : GameRule
{
    public ItemCandy Prefab_Candy;
    public Sprite Score_Sprite;

    private PhotonView _networkView;

    private Transform spawnPoint;
    List<ItemInterface> list_currentCandy;

    /// <summary>
    /// Candy IDs held by each character; only characters added in StartGameRule collect candy.
    /// </summary>
    Dictionary<CharacterMainController, List<int>> list_playerCandy;

    int _temp_ID = 0;
    float _temp_countDown = MzU.StopValue;

    public override void Init(PvPManager pvpManager)
    {
        base.Init(pvpManager);

        GameUtils.AddHandler<GameEvent.ItemTouchPlayer>(OnItemTouchPlayerEvent);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(OnCharacterDieEvent);

        SimplePool.Preload(Prefab_Candy, 10);

        this.spawnPoint = GameObject.Find("SpawnPoint").transform;

        list_currentCandy = new List<ItemInterface>();

        list_playerCandy = new Dictionary<CharacterMainController, List<int>>();

        this._networkView = this.GetComponent<PhotonView>();
    }

    private void OnCharacterDieEvent(GameEvent.PvPEvent.CharacterDie obj)
    {
        // Each held ID respawns at the death position and flies to a random offset, then the list
        // is emptied.
        if (list_playerCandy.ContainsKey(obj.character))
        {
            var arr = list_playerCandy[obj.character];

            foreach (var i in arr)
            {
                this.SpawnCandyOnDie(i, obj.character.transform.position, obj.character.transform.position + MzU.RandomVector);
            }

            list_playerCandy[obj.character].Clear();
        }
    }

    private void OnItemTouchPlayerEvent(GameEvent.ItemTouchPlayer obj)
    {
        if (obj.item.itemType != ItemType.CANDY)
        {
            return;
        }

        // The item must still be tracked, so a candy that is already despawned is not collected
        // twice.
        if (list_currentCandy != null && list_currentCandy.Contains(obj.item))
        {
            list_currentCandy.Remove(obj.item);

            if (list_playerCandy.ContainsKey(obj.player))
            {
                list_playerCandy[obj.player].Add(obj.item.itemID);
            }

            // Despawned locally first, then RPC_DispawnCandy removes it on the other clients.
            SimplePool.Despawn(obj.item.gameObject);
            DispawnCandy(obj.item.itemID);
        }
    }

    public override void StartGameRule()
    {
        base.StartGameRule();

        // Each player starts with an empty list and a badge showing 0.
        this.list_playerCandy.Add(PvPManager.MyPlayer, new List<int>());

        foreach (var _char in PvPManager.OtherPlayer)
        {
            this.list_playerCandy.Add(_char, new List<int>());
            _char.UpdateScore(true, 0.ToString(), null);
        }

        PvPManager.MyPlayer.UpdateScore(true, 0.ToString(), null);

        _temp_ID = 0;
        this.StartNewPhase();
    }

    private void StartNewPhase()
    {
        // Integer Random.Range excludes the upper bound, so each phase lasts 5 to 9 seconds.
        _temp_countDown = UnityEngine.Random.Range(5, 10);
    }

    public override void UpdateRule()
    {
        base.UpdateRule();

        // Iterates backwards so RemoveAt does not skip the next entry.
        for (int i = list_currentCandy.Count - 1; i >= 0; i--)
        {
            if (list_currentCandy[i] == null || !list_currentCandy[i].gameObject.activeSelf)
            {
                list_currentCandy.RemoveAt(i);
            }
        }

        // Only the master client runs the timer. When it completes, a candy spawns only if fewer
        // than three remain, and a new phase starts either way.
        if (PhotonNetwork.isMasterClient && (MzU.ManualCountdown(ref _temp_countDown) == 1))
        {
            if (list_currentCandy.Count < 3)
            {
                SpawnCandy();
            }

            StartNewPhase();
        }
    }

    public override void End()
    {
        base.End();
    }


    #region RPC

    void SpawnCandyOnDie(int candyID, Vector3 startPostion, Vector3 position)
    {
        _networkView.RPC("RPC_SpawnCandy", PhotonTargets.All, candyID, startPostion, position, true, 1f);
    }

    void SpawnCandy()
    {
        // Fresh candies take increasing IDs starting at 1, while dropped candies reuse the IDs
        // their holder carried.
        this._temp_ID += 1;

        Vector3 position = this.spawnPoint.position + MzU.RandomVector;

        _networkView.RPC("RPC_SpawnCandy", PhotonTargets.All, _temp_ID, this.spawnPoint.position,
            position, true, 1f);
    }

    void DispawnCandy(int ID)
    {
        _networkView.RPC("RPC_DispawnCandy", PhotonTargets.Others, ID);
    }

    [PunRPC]
    void RPC_SpawnCandy(int candyID, Vector3 startPosition, Vector3 endPosition, bool useTween, float duration)
    {
        var candy = SimplePool.Spawn(Prefab_Candy, startPosition, Quaternion.identity);

        if (useTween)
        {
            // The candy tweens from the start to the end position over the given duration, which
            // is 1 second in both callers.
            ShortcutExtensions.DOMove(candy.transform, endPosition, duration);
        }

        candy.itemID = candyID;

        list_currentCandy.Add(candy);
    }

    [PunRPC]
    void RPC_DispawnCandy(int candyID)
    {
        // Removes the first candy with a matching ID; the break keeps the loop from continuing
        // over the shortened list.
        for (int i = 0; i < list_currentCandy.Count; i++)
        {
            var candy = list_currentCandy[i];

            if (candy.itemID == candyID)
            {
                SimplePool.Despawn(candy.gameObject);
                list_currentCandy.Remove(candy);
                break;
            }
        }
    }

    #endregion
}
