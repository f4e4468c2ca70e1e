/*
 * Base AI rule for a PvP match: InitAIRule stores the PvPManager and marks the rule initialised,
 * and StartGameAIRule marks it started only after that.
 */
using UnityEngine;

public class GameAIRule : MonoBehaviour
{
    protected PvPManager pvpManager;
    bool _isInit;
    bool _isStart;
    public virtual void InitAIRule(PvPManager pvpManager)
    {
        this.pvpManager = pvpManager;

        _isInit = true;
    }
    public virtual void StartGameAIRule()
    {
        if (!_isInit) return;
        _isStart = true;
    }
    public virtual void UpdateAIRule()
    {
        if (!_isInit && !_isStart) return;
        
    }
    public virtual void End()
    {

    }

}
