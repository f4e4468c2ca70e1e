/*
 * Sets up each rules test: Fresh resets the engine onto a new temp data folder and clears the game
 * statics, Open restarts the engine on a given folder, and Db builds a GameDB from
 * ScriptableObject tables made through Asset and registers it where the game looks it up. A test
 * calls Fresh, then Db, then works on the returned tables. Test parallelization is off for the
 * whole assembly because every test runs on the same static engine and game state.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and data folder for each rules test, and the game's data tables built as the
/// editor would hold them (GameDB under Resources "Data/GameDB").
/// </summary>
public static class RulesFixture
{
    /// <summary>Resets the engine and the game's static state onto a new empty data folder.</summary>
    public static string Fresh()
    {
        // A random name under the temp folder gives each test its own empty data folder, so no
        // saved player data carries over from an earlier test.
        string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // Open does the engine reset and makes the folder; the lines after it clear the game's own
        // statics.
        Open(data);
        PlayfabController.isInitData = false;
        DataManager.OnlineConfig.JSONData.Instance = null;
        DataManager.UserPlayfabID = null;
        PvPGameConfig.ResetAllData();
        GameUtils.EventHandlerIni();
        MzU.PlayersName.Clear();
        // The path is returned so a test can later hand it to Open and restart on the same saved
        // data.
        return data;
    }

    /// <summary>Restarts the engine on an existing data folder, as a restart of the program does.</summary>
    public static void Open(string data)
    {
        // The reset comes before the folder is set, so the restarted engine uses the new folder.
        // CreateDirectory does nothing when the folder already exists, which is what lets Open
        // reopen an old folder with its data.
        EngineLoop.Reset();
        Directory.CreateDirectory(data);
        EngineLoop.DataFolder = data;
    }

    public static T Asset<T>(System.Action<T> fill) where T : ScriptableObject
    {
        // The fill action runs at once on the new instance, before it is returned, so a caller may
        // safely read a loop variable inside it.
        T asset = ScriptableObject.CreateInstance<T>();
        fill(asset);
        return asset;
    }

    /// <summary>
    /// These shorthands set only the id and the rarity; every other field keeps its default.
    /// </summary>
    public static SkillStat Skill(int id, RARITY rarity) => Asset<SkillStat>(s => { s.ID = id; s.Rarity = rarity; });
    public static Passive Passive(int id, RARITY rarity) => Asset<Passive>(p => { p.ID = id; p.Rarity = rarity; });
    public static WeaponStat Weapon(int id, RARITY rarity) => Asset<WeaponStat>(w => { w.ID = id; w.Rarity = rarity; });

    public static ChestContent Card(int id, CARD_TYPE type, RARITY rarity, int typeId, int unlock)
    {
        // Name joins the type and the type id, so a SKILL card with type id 2 is named SKILL_2.
        return Asset<ChestContent>(c => { c.ID = id; c.Type = type; c.Rarity = rarity; c.TypeID = typeId; c.Name = type + "_" + typeId; c.UserLevelUnlock = unlock; });
    }

    /// <summary>
    /// Heroes 4..6 (the bots' picks), weapon 5 (the default loadout's), skills 1..4, passives
    /// 1..4, a card of each rarity and type, and one chest of each type.
    /// </summary>
    public static GameDB Db()
    {
        GameDB db;
        // Only the GameDB GameObject is made inside the asset scope; all the tables are created
        // after the scope closes.
        using (EngineLoop.AssetScope())
        {
            db = new GameObject("GameDB").AddComponent<GameDB>();
        }
        db.skillStatManager = Asset<SkillStatManager>(m => m.skillStats = new[] { Skill(1, RARITY.COMMON), Skill(2, RARITY.RARE), Skill(3, RARITY.EPIC), Skill(4, RARITY.LEGENDARY) });
        db.passiveStatManager = Asset<PassiveStatManager>(m => m.passives = new[] { Passive(1, RARITY.LEGENDARY), Passive(2, RARITY.EPIC), Passive(3, RARITY.RARE), Passive(4, RARITY.COMMON) });
        db.weaponStatManager = Asset<WeaponStatManager>(m => m.weaponStats = new[] { Weapon(5, RARITY.COMMON), Weapon(6, RARITY.EPIC) });
        db.heroStatManager = Asset<HeroStatManager>(m => m.heroes = new[] { Hero(4), Hero(5), Hero(6) });
        var cards = new System.Collections.Generic.List<ChestContent>();
        for (int r = 0; r < 4; r++)
        {
            // For r = 0..3, the skill card names skill r + 1 and the passive card names passive 4
            // - r. So r = 0 pairs skill 1 with passive 4, which are both common in the tables
            // above. Weapon cards name weapon 5 for the lower two rarities and weapon 6 for the
            // upper two.
            cards.Add(Card(10 + r, CARD_TYPE.SKILL, (RARITY)r, r + 1, 1));
            cards.Add(Card(20 + r, CARD_TYPE.PASSIVE, (RARITY)r, 4 - r, 1));
            cards.Add(Card(30 + r, CARD_TYPE.WEAPON, (RARITY)r, r < 2 ? 5 : 6, 1));
        }
        // Card 99 unlocks only at user level 5, so the chest test's level-1 rolls must leave it
        // out.
        cards.Add(Card(99, CARD_TYPE.SKILL, RARITY.COMMON, 1, 5));
        db.chestContentManager = Asset<ChestContentManager>(m => m.chestContents = cards.ToArray());
        // There is one proportion per chest type, with ids and types 1..7 taken from
        // (CHEST_TYPE)(i + 1). The lambda reads i while Asset is running it, so each chest gets
        // its own index.
        var chests = new ChestProportion[7];
        for (int i = 0; i < chests.Length; i++)
        {
            CHEST_TYPE type = (CHEST_TYPE)(i + 1);
            chests[i] = Asset<ChestProportion>(c =>
            {
                c.ID = i + 1;
                c.ChestType = type;
                // Every array has one entry per user level. Entry 0 is read at level 1 (10 cards
                // at 50/30/15/5) and entry 1 at level 2 (20 cards at 40/30/20/10).
                c.Gold = new[] { 10, 20 };
                c.Gem = new[] { 0, 1 };
                c.Common = new[] { 50f, 40f };
                c.Rare = new[] { 30f, 30f };
                c.Epic = new[] { 15f, 20f };
                c.Legendary = new[] { 5f, 10f };
                c.TotalCard = new[] { 10, 20 };
                c.GoldPrice = new[] { 0, 0 };
                c.GemPrice = new[] { 0, 0 };
                c.DiversityMin = 2;
                c.DiversityMax = 4;
            });
        }
        db.chestManager = Asset<ChestManager>(m => m.chests = chests);
        // The GameDB is registered only after all of its tables have been set.
        Resources.Register("Data/GameDB", db);
        return db;
    }

    /// <summary>Rows are grades 3..5; each level's value is grade * 1000 + level.</summary>
    public static Hero Hero(int id)
    {
        IntArray[] Rows(int basis)
        {
            var rows = new IntArray[3];
            for (int g = 0; g < 3; g++)
            {
                // For grade row g (0..2, grades 3..5) and level l (1..3), each value is basis + (g
                // + 3) * 1000 + l. For example, Hp at grade 5, level 2 is 0 + 5000 + 2 = 5002.
                rows[g] = new IntArray(new[] { basis + (g + 3) * 1000 + 1, basis + (g + 3) * 1000 + 2, basis + (g + 3) * 1000 + 3 });
            }
            return rows;
        }
        // Armor and PassiveSlot reuse the same rows with bases 100 and 200, so grade 5, level 2
        // gives 5102 and 5202, and the hundreds digit shows which stat a value belongs to.
        return Asset<Hero>(h => { h.ID = id; h.HeroName = "Hero" + id; h.Hp = Rows(0); h.Armor = Rows(100); h.PassiveSlot = Rows(200); h.MoveSpeed = 3; });
    }
}
