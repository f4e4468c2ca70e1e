/*
 * Runs the tutorial mode: Init loads the mode config and subscribes to death and spawn events.
 * StartGameRule spawns the tutorial controller from the pool at the origin, as a child of this
 * object. Deaths are forwarded to that controller. Spawned bots are set up to stand still and
 * attack without skills, with their other automatic behaviour off and their spawn point set.
 */
using UnityEngine;
using DG.Tweening;

public class GameRule_Tut : GameRule
{
    public TUT_TutController tutControllePrefab;
    /// <summary>
    /// Set only in StartGameRule, so OnCharacterDieEvent expects the rule to have started before
    /// any death occurs.
    /// </summary>
    TUT_TutController tutController;
    public GameRule_Tut()
    {
      
    }

    public override void Init(PvPManager pvpManager)
    {
        base.Init(pvpManager);
        pvpManager.LoadGameModeConfig(gameModeData);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(this.OnCharacterDieEvent);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterSpawn>(this.OnCharacterSpawnEvent);
    }
    public override void StartGameRule()
    {
        base.StartGameRule();

        PlayerOnlineInfor dataPlayer_me = PvPGameConfig.PlayerProperties_Me.infor;

        tutController = SimplePool.Spawn(tutControllePrefab, Vector3.zero, Quaternion.identity);
        tutController.transform.parent = this.transform;
    }
    public override void UpdateRule()
    {
        base.UpdateRule();
    }
    public override void End()
    {
        base.End();
    }
    void OnCharacterDieEvent(GameEvent.PvPEvent.CharacterDie obj)
    {
        tutController.OnCharacterDie(obj);
    }

    void OnCharacterSpawnEvent(GameEvent.PvPEvent.CharacterSpawn obj)
    {
        Debug.Log("CHARACTER SPAWNNNNNNNNNNNNNNN");

        OnlineBotAIMainController bot = obj.character.GetComponent<OnlineBotAIMainController>();
        // Characters without the bot component are left unchanged.
        if (bot != null)
        {
            bot.CanMove = false;
            bot.CanUpdateAttack = true;
            bot.CanUpdateAttack_UseSkill = false;
            bot.CanAutoUpdateConfig = false;
            bot.CanAutoMoveAwayWhenLowHP = false;
            bot.canMoveRandom = false;
            bot.canAutoMoveToAttackTarget = false;
            bot.SetRandomMove(false);
            obj.character.SpawnPoint_set();
            Debug.Log("yololololo");
        }
    }
}
