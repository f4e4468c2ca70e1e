using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers: manual countdowns, vector shortcuts, random picks, bot teams and names, and the
/// Photon serializers.
/// </summary>
public static class MzU
{
    /// <summary>
    /// A countdown parked at this value is stopped.
    /// </summary>
    public const float StopValue = -1f;
    public const int TRUE = 1;

    public enum ManualCountDownState
    {
        STOP = -1,
        RUN = 0,
        END = 1
    }

    public static class StatusAuto
    {
        public const int Stop = (int)ManualCountDownState.STOP;
    }

    /// <summary>
    /// Counts t down by the frame time. Returns END (1) on the frame it reaches min, and parks t at
    /// StopValue; while parked it returns STOP, otherwise RUN.
    /// </summary>
    public static int ManualCountdown(ref float t, float min = 0)
    {
        if (t == StopValue)
            return (int)ManualCountDownState.STOP;
        t -= Time.deltaTime;
        if (t <= min)
        {
            t = StopValue;
            return (int)ManualCountDownState.END;
        }
        return (int)ManualCountDownState.RUN;
    }

    public static Vector2 GetCirclePoints(Vector2 center, float r, float rad)
    {
        return center + new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * r;
    }

    public static Vector2 GetVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector3 GetVector3WithoutZ(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector3 GetVector3From2(Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    /// <summary>
    /// A random offset within one unit on x and y.
    /// </summary>
    public static Vector3 RandomVector
    {
        get { return new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0); }
    }

    /// <summary>
    /// A random int in [min, max) other than except.
    /// </summary>
    public static int RandomExcept(int min, int max, int except)
    {
        int r = Random.Range(min, max - 1);
        return r >= except ? r + 1 : r;
    }

    /// <summary>
    /// Every integer written in the text, in order ("1,2; 5" gives 1, 2, 5).
    /// </summary>
    public static int[] StringToNumberList(string text)
    {
        MatchCollection matches = Regex.Matches(text, @"-?\d+");
        int[] result = new int[matches.Count];
        for (int i = 0; i < result.Length; i++)
            result[i] = int.Parse(matches[i].Value);
        return result;
    }

    /// <summary>
    /// Shows the frames one after another over the duration.
    /// </summary>
    public static Tween TweenUI(Text text, string[] frames, float duration)
    {
        float frame = 0;
        return DOTween.To(() => frame, x =>
        {
            frame = x;
            text.text = frames[Mathf.Min((int)x, frames.Length - 1)];
        }, frames.Length, duration).SetEase(Ease.Linear);
    }

    private static JsonSerializerSettings _serializerSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.All,
        ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
    };

    /// <summary>
    /// Serializes the fields of a [Serializable] object together with its type.
    /// </summary>
    public static byte[] ObjectToByteArray(object obj)
    {
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj, _serializerSettings));
    }

    public static object ByteArrayToObject(byte[] bytes)
    {
        return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), _serializerSettings);
    }

    public static string ConvertString_StringArray_Send(string[] strings)
    {
        return JsonConvert.SerializeObject(strings);
    }

    public static string[] ConvertString_StringArray_Receiver(string text)
    {
        return JsonConvert.DeserializeObject<string[]>(text);
    }

    /// <summary>
    /// Bot names already given in this match.
    /// </summary>
    public static List<string> PlayersName = new List<string>();

    /// <summary>
    /// A bot name from the online lists (DataManager.BotNames and BotNames2, names separated by
    /// commas or new lines) that is not used yet in this match.
    /// </summary>
    public static string Randomname()
    {
        List<string> names = new List<string>();
        foreach (string list in new[] { DataManager.BotNames, DataManager.BotNames2 })
        {
            if (string.IsNullOrEmpty(list)) continue;
            foreach (string name in list.Split(',', '\n', '\r'))
            {
                string n = name.Trim();
                if (n.Length > 0 && !PlayersName.Contains(n)) names.Add(n);
            }
        }
        string result = names.Count > 0 ? names[Random.Range(0, names.Count)] : "Player" + Random.Range(1000, 10000);
        PlayersName.Add(result);
        return result;
    }

    /// <summary>
    /// Splits the players into two teams in turn, then fills the empty seats up to maxPlayer with
    /// bots whose loadout follows the players' average. Each bot is owned (created) by a player in
    /// turn and sees the map as its owner's team does.
    /// </summary>
    public static List<OnlinePlayerProperties> MakePlayerTeam(int maxPlayer, List<OnlinePlayerProperties> players)
    {
        List<OnlinePlayerProperties> result = new List<OnlinePlayerProperties>();
        int[] teamCount = new int[2];
        float userLevel = 0, grade = 0, level = 0, weapon = 0, skill = 0, passive = 0;
        for (int i = 0; i < players.Count; i++)
        {
            PlayerOnlineInfor infor = players[i].infor;
            infor.TeamCode = i % 2;
            infor.TeamIndex = teamCount[i % 2]++;
            userLevel += infor.UserLevel;
            grade += infor.GradeCharacter;
            level += infor.LevelCharacter + infor.GradeCharacter * 7;
            weapon += infor.levelWeapon + HeroEquipmentManager.GetRarityBonusLevel(GameDB.Instance.weaponStatManager.GetWeaponByID(infor.idWeapon).Rarity);
            skill += infor.levelSkillAvg;
            passive += infor.levelPassivesAvg;
            result.Add(players[i]);
        }
        int count = players.Count;
        for (int i = count; i < maxPlayer; i++)
        {
            PlayerOnlineInfor owner = players[i % count].infor;
            OnlinePlayerProperties bot = new OnlinePlayerProperties();
            bot.infor = HeroEquipmentManager.GetPlayerOnlineInfo(userLevel / count, grade / count, level / count, weapon / count, skill / count, passive / count);
            bot.infor.isBot = true;
            bot.infor.OnlineID = 100 + i;
            bot.infor.UserLevel = owner.UserLevel;
            bot.infor.UserTrophy = owner.UserTrophy;
            bot.infor.TeamCode = i % 2;
            bot.infor.TeamIndex = teamCount[i % 2]++;
            bot.infor.Owner_ID = owner.OnlineID;
            bot.infor.Owner_TeamCode = owner.TeamCode;
            result.Add(bot);
        }
        return result;
    }
}
