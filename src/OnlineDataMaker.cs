/*
 * An asset grouping online settings: configs for a 3vs3 mode and a solo mode, AI styles, global
 * matchmaking and trophy values, and video-offer rewards. Each settings class has a MakeData
 * method that stores JsonUtility's serialization of the object in its own jsonData field.
 * GameModeConfigData first stamps Signature_Time with the local time, and LoadData rebuilds it
 * from such JSON.
 */
using System;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "OnlineDataMaker", menuName = "ScriptableObject/DataCreate/OnlineDataMaker")]
public class OnlineDataMaker : ScriptableObject
{
    public GameModeConfigData Mode3vs3;
    public GameModeConfigData ModeSolo;
    public AIStyleManager aiStyles;
    public String aiStyleString;
    public GameGlobalSetting gameGlobalSetting;
    public VideoOfferData videoOfferData;
}

[Serializable]
public class GameGlobalSetting
{
    public String jsonData;
    public bool Matching_UseRandomEstimateTime = false;
    public float Matching_UseRandomEstimateTime_min = 5;
    public float Matching_UseRandomEstimateTime_max = 30;

    public float Matching_EstimateTime = 30;

    /// <summary>
    /// Each read works out a new value: a random float between min and max (5 to 30 by default)
    /// when random mode is on, or else the fixed Matching_EstimateTime (30 by default).
    /// </summary>
    public float Online_Matching_TimeOut
    {
        get
        {
            float timeOut = 0;
            if (Matching_UseRandomEstimateTime)
            {
                timeOut = UnityEngine.Random.Range(Matching_UseRandomEstimateTime_min, Matching_UseRandomEstimateTime_max);
            }
            else
            {
                timeOut = Matching_EstimateTime;
            }

            // The chosen timeout is logged at error level on every read.
            Debug.LogError("Online_Matching_TimeOut " + timeOut);
            return timeOut;
        }
    }

    public bool Matching_UseTrophieFilter = true;
    public float Matching_TrophieRange = 150;
    public float Trophie_InfusionPoint = 2000;
    public float Trophie_InfusionSave = 0.12f;


    public void MakeData()
    {
        // jsonData is itself a serialized field, so it is cleared first to keep the old JSON from
        // being nested inside the new one.
        jsonData = null;


        jsonData = JsonUtility.ToJson(this);
    }
}

[Serializable]
public class GameModeConfigData
{
    public float RegenDelay;
    public float RegenBase;
    public float RegenMultipleFactor;
    public float RuneCaptureArea;
    public float RuneSpawnTime;
    public float RuneCaptureTime;
    public float RuneCaptureDelay;
    public bool RuneCaptureReset;
    public bool RuneCaptureRestrictWeapon;
    public bool RuneCaptureRestrictSkill;
    public bool RuneCaptureRestrictAbility;
    public bool RuneCaptureRestrictHitting;
    public int GameDuration;
    public int OvertimeDuration;
    public int OvertimeDamageMultiple;
    public int OvertimeCooldownReduce;
    public int Win_Condition;

    public int BushLineOfSight;

    public int ExpGain_Base;
    public int ExpGain_LevelHeroDiff;
    public int ExpGain_LevelGearDiff;
    public int ExpGain_LevelSkillDiff;
    public int ExpGain_LevelWeaponDiff;
    public int ExpGain_MaxDiff;
    public int ExpGain_MVP;

    public int GoldGain_Base;
    public int GoldGain_BonusPerUserLevel;
    public float RespawnTime;
    public float ImmunityTime;
    public float RuneValue;
    public float RuneDelay;
    public String jsonData;

    public string Signature;
    public string Signature_Time;

    public void MakeData()
    {
        jsonData = null;

        // The timestamp is set before serializing so it ends up in the JSON; its text follows the
        // current culture's date format.
        Signature_Time = System.DateTime.Now.ToString();


        jsonData = JsonUtility.ToJson(this);
    }


    /// <summary>
    /// FromJson builds a new instance; fields missing from the JSON keep their declared defaults.
    /// </summary>
    public static GameModeConfigData LoadData(string jsonData)
    {
        GameModeConfigData gmData = JsonUtility.FromJson<GameModeConfigData>(jsonData);

        return gmData;

    }
}

[Serializable]
public class VideoOfferData
{
    public float[] EndBattle_rewardMulti = new float[] { 4, 3, 3 };
    public int[] EndBattle_step = new int[] { 0, 1, 2 };

    public WeltaTro.ValueObject GoldenChest_RandomChestStep;
    public WeltaTro.ValueObject GoldenChest_RandomDayStep;
    public WeltaTro.ValueObject SilverChest_RandomChestStep;
    public WeltaTro.ValueObject SilverChest_RandomDayStep;
    public String jsonData;

    public void MakeData()
    {
        // This is cleared for the same reason as in the other MakeData methods: the old JSON would
        // otherwise be serialized again inside the new JSON.
        jsonData = null;


        jsonData = JsonUtility.ToJson(this);
    }
}
