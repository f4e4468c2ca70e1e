/*
 * Base game rule for a Photon-networked PvP match, plus the GameScore record used for per-player
 * results. Init stores the PvPManager, copies the mode tuning values from the default online
 * config into GameConst statics, and caches the PhotonView. StartGameRule marks the rule started
 * only after Init. Score, rank and per-player score methods are virtual defaults for subclasses,
 * and ranks are computed lazily on first request.
 */
using UnityEngine;

public class GameRule : Photon.MonoBehaviour
{
    [HideInInspector]
    public bool CanControlShowNotif;

    public float TimeRule_PlayTime = 90;
    public float TimeRule_OverTime = 20;

    protected PvPManager pvpManager;

    bool _isInit;
    bool _isStart;
    protected int _score_myTeam;
    protected int _score_otherTeam;

    /// <summary>
    /// ModeDefault is read when this component is constructed, so replacing ModeDefault afterwards
    /// does not reach this rule.
    /// </summary>
    protected GameModeConfigData gameModeData = DataManager.OnlineConfig.JSONData.Instance.ModeDefault.GameModeData;

    /// <summary>
    /// -1 means "not computed yet"; GetRankIfWin and GetRankIfLose call GetRank on first use.
    /// </summary>
    protected int _rankWin = -1;
    protected int _rankLose = -1;

    protected PhotonView networkView;
    /// <summary>
    /// Fetches the PhotonView from this GameObject on first access and caches it.
    /// </summary>
    public PhotonView NetworkView
    {
        get
        {
            if (networkView == null)
            {
                networkView = this.gameObject.GetComponent<PhotonView>();
            }
            return networkView;
        }
    }
    public virtual void Init(PvPManager pvpManager)
    {
        this.pvpManager = pvpManager;

        // Overwrites global GameConst values, so every reader of those statics sees this mode's
        // settings after Init.
        LoadOnlineData();

        networkView = NetworkView;

        _isInit = true;
    }

    protected void LoadOnlineData()
    {
        GameConst.HEALER_RegenDelay = gameModeData.RegenDelay;
        GameConst.HEALER_RegenBase = gameModeData.RegenBase;
        GameConst.HEALER_RegenMultipleFactor = gameModeData.RegenMultipleFactor;
        GameConst.VIEW_RANGE = gameModeData.BushLineOfSight;

        GameConst.ExpGain_Base = gameModeData.ExpGain_Base;
        GameConst.ExpGain_LevelHeroDiff = gameModeData.ExpGain_LevelHeroDiff;
        GameConst.ExpGain_LevelGearDiff = gameModeData.ExpGain_LevelGearDiff;
        GameConst.ExpGain_LevelSkillDiff = gameModeData.ExpGain_LevelSkillDiff;
        GameConst.ExpGain_LevelWeaponDiff = gameModeData.ExpGain_LevelWeaponDiff;
        GameConst.ExpGain_MaxDiff = gameModeData.ExpGain_MaxDiff;
        GameConst.ExpGain_MVP = gameModeData.ExpGain_MVP;
        GameConst.GoldGain_Base = gameModeData.GoldGain_Base;
        GameConst.GoldGain_BonusPerUserLevel = gameModeData.GoldGain_BonusPerUserLevel;
    }

    /// <summary>
    /// Does nothing when the GameObject has no PhotonView.
    /// </summary>
    public virtual void SyncOnlineID(int newID)
    {
        if (NetworkView != null)
        {
            NetworkView.viewID = newID;
        }
    }

    public virtual void StartGameRule()
    {
        if (!_isInit) return;
        _isStart = true;
    }
    public virtual void UpdateRule()
    {
        if (!_isInit && !_isStart) return;

        
    }

    public virtual void End()
    {

    }

    public virtual void SetScore(int sa, int sb)
    {
        
    }

    public virtual GameScore GetPlayerScore(CharacterMainController _char)
    {
        return new GameScore(0, 0, 0, 0);

    }
    public virtual int GetMyTeamScore()
    {
        return _score_myTeam;
    }
    public virtual int GetOtherTeamScore()
    {
        return _score_otherTeam;
    }

    /// <summary>
    /// Sets both ranks to 0, so later calls skip recomputing. An override that leaves either rank
    /// negative causes GetRank to run again on each request.
    /// </summary>
    public virtual void GetRank()
    {
        _rankWin = _rankLose = 0;
    }
    public virtual int GetRankIfWin()
    {
        if (_rankWin < 0) GetRank();
        return _rankWin;
    }
    public virtual int GetRankIfLose()
    {
        if (_rankLose < 0) GetRank();
        return _rankLose;
    }

}

/// <summary>
/// Score and EarnScore both add kills and rune points, and MVPScore also subtracts deaths: kills 5,
/// rune 3, deaths 2 give Score 8 and MVPScore 6. showScore is kept apart from these sums.
/// </summary>
public class GameScore
{
    public int showScore;
    public int totalKillScore;
    public int totalRuneScore;
    public int totalDieScore;
    public bool isMVP;

    /// <summary>
    /// Omitted counts default to 0, and dieScore is stored as totalDieScore.
    /// </summary>
    public GameScore(int showScore, int totalKillSscore = 0, int totalRuneScore = 0, int dieScore = 0)
    {
        this.showScore = showScore;
        this.totalKillScore = totalKillSscore;
        this.totalRuneScore = totalRuneScore;
        totalDieScore = dieScore;
    }

    public int Score
    {
        get
        {
            return totalKillScore + totalRuneScore;
        }
    }

    /// <summary>
    /// Reports only kill and rune points, without showScore or deaths.
    /// </summary>
    public override string ToString()
    {
        return "Kill:" + totalKillScore + "_Rune:" + totalRuneScore;
    }

    public int MVPScore
    {
        get
        {
            return totalKillScore + totalRuneScore - totalDieScore;
        }
    }

    public int EarnScore
    {
        get
        {
            return totalKillScore + totalRuneScore;
        }
    }
}
