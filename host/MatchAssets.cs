// Registers the match's assets: hero prefabs "HRs/Hero{id}", guns, rule prefabs, map tiles and effects; Link sets
// the data tables' prefab references.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Wiring;

/// <summary>
/// Builds match prefabs in code and caches each one under a string key in `made`.
/// </summary>
public static class MatchAssets
{
    /// <summary>
    /// Maps a key such as "Gun", "TileWall" or "Hit:AutoDisable" to the object first built for it.
    /// </summary>
    static readonly Dictionary<string, UnityEngine.Object> made = new Dictionary<string, UnityEngine.Object>();

    public static void Register()
    {
        made.Clear();
        // Removing before adding leaves exactly one handler, however often Register is called.
        EngineLoop.Resetting -= made.Clear;
        EngineLoop.Resetting += made.Clear;
    }

    /// <summary>Sets the prefab references of the tables the match reads (called once GameDB is loaded).</summary>
    public static void Link(GameDB db)
    {
        foreach (Hero hero in db.heroStatManager.heroes)
        {
            Hero h = hero;
            // Registers a builder for "HRs/Hero{ID}", so a hero's prefab is made only when that
            // path is loaded.
            Resources.RegisterFactory("HRs/Hero" + h.ID, () => HeroPrefab(h));
        }
        foreach (WeaponStat weapon in db.weaponStatManager.weaponStats)
        {
            Serialized(weapon);
            // Only weapons with no gun get one, and they all share the single cached "Gun".
            weapon.weapon ??= Gun();
        }
        foreach (GameModeRule rule in db.gameModeRuleManager.gameModeRules)
        {
            // Rules are cached per mode, so table entries with the same mode share one rule
            // object.
            rule.GameRule ??= Rule(rule.GameMode);
            // Every rule without a map gets the same arena file.
            rule.mapFile ??= Resources.Load<TextAsset>(MapPath);
        }
        SkillAssets.Link(db);
    }

    /// <summary>The arena's map file, as ConvertMapToFile writes it.</summary>
    public const string MapPath = "Maps/PvP_Map1";

    public static MapCollection Tiles
    {
        get
        {
            // Each read makes a new MapCollection, but the four tile objects come from the cache.
            var tiles = ScriptableObject.CreateInstance<MapCollection>();
            // Wall (layer 12) and Box (layer 23) get a BoxCollider2D, while Ground and Bush stay
            // on layer 0 without one. Bush is tagged "Brush".
            tiles.tiledPrefabs = new[] { Tile("Ground", "Untagged", 0), Tile("Wall", "Untagged", 12), Tile("Bush", "Brush", 0), Tile("Box", "Untagged", 23) };
            return tiles;
        }
    }

    static GameObject Tile(string name, string tag, int layer)
    {
        return Made("Tile" + name, () =>
        {
            var go = new GameObject(name);
            go.tag = tag;
            go.layer = layer;
            go.AddComponent<SpriteRenderer>();
            if (layer != 0)
            {
                go.AddComponent<BoxCollider2D>();
            }
            return go;
        });
    }

    static T Made<T>(string key, Func<T> make) where T : UnityEngine.Object
    {
        UnityEngine.Object o;
        // `o == null` uses Unity's null check, so a cached object that was destroyed is built
        // again.
        if (!made.TryGetValue(key, out o) || o == null)
        {
            // The build runs inside EngineLoop.AssetScope, which is disposed even if make throws.
            using (EngineLoop.AssetScope())
            {
                made[key] = o = make();
            }
        }
        return (T)o;
    }

    /// <summary>A prefab of a single component of type T (or of the given subtype).</summary>
    public static T Prefab<T>(string name, Type type = null) where T : Component
    {
        // An abstract T with no subtype yields null and caches nothing.
        if (type == null && typeof(T).IsAbstract)
        {
            return null;
        }
        // The key is name plus T's name: Prefab<AutoDisable>("Hit") uses "Hit:AutoDisable". The
        // subtype is not part of the key, so a later call with the same name and T returns the
        // first build.
        return Made(name + ":" + typeof(T).Name, () =>
        {
            var go = new GameObject(name);
            go.AddComponent<SpriteRenderer>();
            var c = (T)go.AddComponent(type ?? typeof(T));
            Fill(go);
            return c;
        });
    }

    public static GameObject Effect(string name)
    {
        return Prefab<AutoDisable>(name).gameObject;
    }

    static CharacterWeapon Gun()
    {
        return Made("Gun", () =>
        {
            var go = new GameObject("Gun");
            go.AddComponent<SpriteRenderer>();
            var gun = go.AddComponent<CharacterWeapon>();
            // The attack point sits 0.5 along +x, the gun's muzzle side.
            Child(go, "attackPoint").transform.localPosition = new Vector3(0.5f, 0, 0);
            Child(go, "gunEffect").AddComponent<AutoDisable>();
            Fill(go);
            return gun;
        });
    }

    static GameRule Rule(PvPManager.PvPGameMode mode)
    {
        return Made("Rule" + mode, () =>
        {
            var go = new GameObject("GameRule_" + mode);
            go.AddComponent<PhotonView>();
            // PLAY maps to Bounty, PLAY_SOLO to Solo and TRAINING to Training; any other mode gets
            // the tutorial rule.
            Type type = mode == PvPManager.PvPGameMode.PLAY ? typeof(GameRule_Bounty) : mode == PvPManager.PvPGameMode.PLAY_SOLO ? typeof(GameRule_Solo)
                : mode == PvPManager.PvPGameMode.TRAINING ? typeof(GameRule_Training) : typeof(GameRule_Tut);
            var rule = (GameRule)go.AddComponent(type);
            if (rule is GameRule_Tut tut)
            {
                tut.tutControllePrefab = TutAssets.TutController();
            }
            // Every rule, whatever its mode, also carries GameAIRule_Bounty.
            go.AddComponent<GameAIRule_Bounty>();
            // One rune is shared by every rule, built on first use inside the rule's own build.
            var rune = Made("Rune", () =>
            {
                var r = new GameObject("Rune");
                r.AddComponent<CircleCollider2D>().isTrigger = true;
                var item = r.AddComponent<ItemRune>();
                Fill(r);
                return item;
            });
            // Every public field of type ItemRune on the rule's type gets that shared rune.
            foreach (var f in type.GetFields().Where(f => f.FieldType == typeof(ItemRune)))
            {
                f.SetValue(rule, rune);
            }
            Fill(go);
            return rule;
        });
    }

    /// <summary>The body every fighter's prefab shares: hit box, view, controller, mover (stopped by walls), gun and health.</summary>
    public static GameObject CharacterBody(string name, int layer, Vector2 size)
    {
        var go = new GameObject(name);
        go.layer = layer;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = size;
        go.AddComponent<PhotonView>();
        go.AddComponent<CharacterMainController>();
        var move = go.AddComponent<CharacterMoveController>();
        move.colliderMove = go.GetComponent<BoxCollider2D>();
        move.raycastLength = 0.5f;
        // The mask 1 << 12 selects layer 12, the layer Wall tiles are built on.
        move.layerNoMove = 1 << 12;
        go.AddComponent<CharacterShootController>();
        go.AddComponent<CharacterWeaponController>();
        go.AddComponent<CharacterHealthController>();
        return go;
    }

    /// <summary>A hero as its prefab holds it: the controllers CharacterMainController reads, its views and hit box.</summary>
    static GameObject HeroPrefab(Hero hero)
    {
        // The hero's hit box is 0.6 by 0.8.
        var go = CharacterBody("Hero" + hero.ID, (int)LayerType.Character, new Vector2(0.6f, 0.8f));
        var main = go.GetComponent<CharacterMainController>();
        go.GetComponent<CharacterMoveController>().canLookonMove = true;
        var shoot = go.GetComponent<CharacterShootController>();
        var weapon = go.GetComponent<CharacterWeaponController>();
        go.AddComponent<CharacterHealerController>();
        go.AddComponent<CharacterSkillController>();
        go.AddComponent<CharacterNetworkViewSync>();
        go.AddComponent<CharacterAbilityController>();
        go.AddComponent<CharacterPassiveController>();
        go.AddComponent<RendersController>();
        go.AddComponent<CharacterCheckStatus>();
        var view = Child(go, "MainView");
        view.AddComponent<BoxCollider2D>().isTrigger = true;
        main.characterMainView = view;
        // Front and back views each get their own Animator with a MeshRenderer, and the main
        // controller keeps both the animators and their renderers.
        main.frontAnimator = Animated(view, "Front");
        main.backAnimator = Animated(view, "Back");
        main.frontRenderer = main.frontAnimator.GetComponent<MeshRenderer>();
        main.backRenderer = main.backAnimator.GetComponent<MeshRenderer>();
        shoot.characterFront = main.frontAnimator.gameObject;
        shoot.characterBack = main.backAnimator.gameObject;
        // Each gun pivot is a child of its own view, so it shows and hides with that side.
        weapon.gunParentFront = Child(main.frontAnimator.gameObject, "GunFront").transform;
        weapon.gunParentBehind = Child(main.backAnimator.gameObject, "GunBack").transform;
        // The aim turns the gun pivots; a gun's muzzle is its +x, mirrored with the body, and the back gun is drawn mirrored.
        shoot.gunFront = weapon.gunParentFront.gameObject;
        shoot.gunBehind = weapon.gunParentBehind.gameObject;
        shoot.angleBonusDownRight = shoot.angleBonusUpRight = 180;
        weapon.targetObj = Child(go, "Target").AddComponent<WeaponTargetController>();
        weapon.bulletCount = Child(Child(go, "AmmoBar"), "bulletCount").AddComponent<SpriteRenderer>();
        Fill(go);
        weapon.targetObj.lineRender.positionCount = 2;
        return go;
    }

    static Animator Animated(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<MeshFilter>();
        var controller = new RuntimeAnimatorController();
        // A bare controller listing five empty clips named Idle, Run, Attack, Win and Lose. A new
        // one is made for each view.
        controller.animationClips = new[] { "Idle", "Run", "Attack", "Win", "Lose" }.Select(n => new AnimationClip { name = n }).ToArray();
        var animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        return animator;
    }
}
