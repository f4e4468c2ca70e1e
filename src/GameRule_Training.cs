/*
 * Runs the training mode: Init loads the mode config and subscribes to death and spawn events,
 * while start, update and end only run the base rule. When a character with an
 * OnlineBotAIMainController spawns, its bot stands still and attacks without skills. Its automatic
 * config, low-HP retreat, random movement and target chasing are off, and its spawn point is set.
 * Deaths need no action here.
 */
using UnityEngine;
using DG.Tweening;
public class GameRule_Training : GameRule
{
    public GameRule_Training()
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
