// Registers the PvE assets: the mob prefabs (BotAIMainController driven by Mob_MobStat rows), the BOT-skill prefabs the
// mob skill table names, and the BOTTest preview object the editor drops into a scene; Link loads the mob tables.
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Wiring;

public static class MobAssets
{
    public static void Register()
    {
        Resources.RegisterFactory("Editor/BOTTest", MakeBotTest);
    }

    /// <summary>Sets GameDB's mob tables (skills, actions) and the BOT-skill prefabs their rows name.</summary>
    public static void Link(GameDB db)
    {
        db.skillStatManager_Mob = MenuAssets.Table<SkillStatManager>("MobSkills");
        db.mob_actionStatManager = MenuAssets.Table<Mob_ActionStatManager>("MobActions");
        foreach (SkillStat skill in db.skillStatManager_Mob.skillStats)
        {
            skill.name = skill.CodeName;
            skill.skillPrefab = SkillPrefab(typeof(BaseBOTSkill).Assembly.GetType(skill.CodeName));
        }
    }

    /// <summary>The mob rows of Data/Mobs.json.</summary>
    public static Mob_MobStat[] Mobs()
    {
        return JObject.Parse(Resources.Load<TextAsset>("Data/Mobs").text)["mobs"].ToObject<Mob_MobStat[]>();
    }

    static GameObject MakeBotTest()
    {
        GameObject root = Ui.Node("BOTTest", null, typeof(BOTTest));
        BOTTest test = root.GetComponent<BOTTest>();
        test.dropdown = Ui.Add<Dropdown>(root.transform, "dropdown");
        test.bots = Mobs().Select(MobPrefab).ToArray();
        return Ui.Filled(root);
    }

    /// <summary>A BOT skill on the enemy skill layer; a hit box (off until the skill turns it on) for those that touch.</summary>
    static BaseBOTSkill SkillPrefab(Type type)
    {
        using (EngineLoop.AssetScope())
        {
            var go = new GameObject(type.Name);
            go.layer = (int)LayerType.EnemySkill;
            if (type == typeof(BOTChargeSkill) || type == typeof(BOTRollSkill))
            {
                var box = go.AddComponent<CircleCollider2D>();
                box.isTrigger = true;
                box.radius = 0.8f;
                box.enabled = false;
            }
            var skill = (BaseBOTSkill)go.AddComponent(type);
            skill.typeGiveDamage = GIVE_DAMAGE_TYPE.SKILL;
            skill.canGiveDamage = true;
            if (skill is BOTMudSkill mud)
            {
                var bullet = new GameObject("MudBullet");
                bullet.layer = (int)LayerType.EnemySkill;
                bullet.AddComponent<CircleCollider2D>().isTrigger = true;
                mud.BulletPrefabMud = bullet.AddComponent<MudBullet>();
            }
            return skill;
        }
    }

    /// <summary>A mob as its prefab holds it: a character on the enemy layer with the bot brain, its stat row, a base
    /// weapon, a view ("View" spins when it rolls), a damage trail, and an animator whose states sk1..sk3 carry TestBe;
    /// the attack clip's event calls SpineEventCall on the animator's object, wired to the weapon's FireBullet(0).</summary>
    static GameObject MobPrefab(Mob_MobStat stat)
    {
        using (EngineLoop.AssetScope())
        {
            var go = MatchAssets.CharacterBody(stat.Name, (int)LayerType.Enemy, new Vector2(0.8f, 0.8f));
            var main = go.GetComponent<CharacterMainController>();
            var weapon = go.GetComponent<CharacterWeaponController>();
            go.AddComponent<CharacterAbilityController>();
            go.AddComponent<CharacterNetworkViewSync>().playerData = new CharacterNetworkViewSyncData
            {
                PlayerProperties = new OnlinePlayerProperties { infor = new PlayerOnlineInfor { DisplayName = stat.Name } }
            };
            go.AddComponent<RendersController>();
            go.AddComponent<CharacterCheckStatus>();
            go.AddComponent<BotAIMainController>().data = stat;
            go.AddComponent<MobDataApply>().baseWeapon = GameDB.Instance.weaponStatManager.weaponStats[0];
            main.characterMainView = Child(go, "MainView");
            GameObject view = Child(main.characterMainView, "View");
            main.frontAnimator = Child(view, "Front").AddComponent<Animator>();
            var states = new RuntimeAnimatorController();
            states.animationClips = new[] { "idle", "attack", "sk1", "sk2", "sk3" }.Select(n => new AnimationClip { name = n }).ToArray();
            var attackEvent = ScriptableObject.CreateInstance<ClipEvents>();
            attackEvent.state = "attack";
            attackEvent.methods = new[] { "DoEvent" };
            states.behaviours = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<TestBe>(), attackEvent };
            main.frontAnimator.runtimeAnimatorController = states;
            main.frontAnimator.gameObject.AddComponent<SkillStates>();
            var relay = main.frontAnimator.gameObject.AddComponent<SpineEventCall>();
            relay.myEvent = new UnityEvent();
            relay.myEvent.AddPersistentListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), weapon,
                typeof(MobAssets).GetMethod(nameof(FireBullet), BindingFlags.NonPublic | BindingFlags.Static)));
            weapon.gunParentFront = Child(main.frontAnimator.gameObject, "GunFront").transform;
            weapon.bulletCount = Child(Child(go, "AmmoBar"), "bulletCount").AddComponent<SpriteRenderer>();
            weapon.targetObj = Child(go, "Target").AddComponent<WeaponTargetController>();
            GameObject trail = Child(main.characterMainView, "Trail");
            trail.layer = (int)LayerType.EnemySkill;
            trail.AddComponent<PolygonCollider2D>().isTrigger = true;
            trail.AddComponent<LineRenderer>();
            trail.AddComponent<TrailDamange>();
            Ui.Filled(go);
            weapon.targetObj.lineRender.positionCount = 2;
            return go;
        }
    }

    /// <summary>The editor's call FireBullet(0), as a listener closed over the weapon (so a copy calls its own weapon).</summary>
    static void FireBullet(CharacterWeaponController weapon)
    {
        weapon.FireBullet();
    }
}

/// <summary>The mob animator controller's transitions (the stand-in Animator has none): the state follows the
/// Animator's own parameters, sk1..sk3 by SkillID, else "attack" while Attacking is on, else idle.</summary>
public class SkillStates : MonoBehaviour
{
    void LateUpdate()
    {
        var animator = GetComponent<Animator>();
        int skill = animator.GetInteger("SkillID");
        animator.Play(skill > 0 ? "sk" + skill : animator.GetBool("Attacking") ? "attack" : "idle");
    }
}
