// The prefabs of the skills, abilities (ultimates), guns' ammo, bonus effects and passives, as the editor holds them:
// the skill object with its collider and the effect prefabs it spawns. Link sets the tables' references to them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Wiring;

public static class SkillAssets
{
    /// <summary>
    /// Cache of built prefabs keyed by the squeezed name from Key. A name that builds nothing is
    /// stored as null, and Made tries to build it again on every later call.
    /// </summary>
    static readonly Dictionary<string, Component> made = new Dictionary<string, Component>();
    /// <summary>
    /// Every object that Build creates is added here, so Made can pass each one to Fill once the
    /// whole prefab is assembled; Made empties it after each build.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();

    /// <summary>Sets the prefab references of the skill, ability, weapon (a gun of no kind of its own shoots the plain
    /// bullet), passive and bonus-effect rows (after MatchAssets.Link).</summary>
    public static void Link(GameDB db)
    {
        // Subscribes only while the cache is empty. Removing before adding keeps a single
        // Resetting handler, even when Link runs again after a reset has cleared the cache.
        if (made.Count == 0)
        {
            EngineLoop.Resetting -= made.Clear;
            EngineLoop.Resetting += made.Clear;
        }
        // The bonus table is loaded only if the database does not already hold one.
        db.bonusEffectManager ??= MenuAssets.Table<BonusEffectManager>("BonusEffects");
        foreach (SkillStat skill in db.skillStatManager.skillStats)
        {
            // The type pattern skips rows whose name builds nothing or builds a non-skill, so
            // their existing references are left unchanged.
            if (Made(skill.CodeName) is BaseSkill prefab)
            {
                // One prefab serves the generic, player and enemy slots alike.
                skill.skillPrefab = skill.skillPrefabPlayer = skill.skillPrefabEnemy = prefab;
            }
        }
        // Heroes with no ability row are filtered out before their SkillName is read.
        foreach (Hero hero in db.heroStatManager.heroes.Where(h => h.ability != null))
        {
            if (Made(hero.ability.SkillName) is BaseAbility prefab)
            {
                hero.ability.abilityPrefab = prefab;
            }
        }
        foreach (WeaponStat weapon in db.weaponStatManager.weaponStats)
        {
            // The gun's own ammo is tried first, then the plain bullet. For example, "Gun Bouncer"
            // squeezes to "gunbouncer", while an unknown CodeName falls through to "gun".
            weapon.baseAmmor = (BaseAmmor)(Made("Gun " + weapon.CodeName) ?? Made("Gun"));
        }
        foreach (Passive passive in db.passiveStatManager.passives)
        {
            // ??= keeps a passive prefab that is already set. Otherwise it is made from the class
            // that GameType matches to the Effective name.
            passive.passivePrefab ??= MatchAssets.Prefab<BasePassive>(passive.Effective, GameType(passive.Effective, typeof(BasePassive)));
        }
        foreach (BonusEffect bonus in db.bonusEffectManager.bonusEffects)
        {
            // Bonus prefabs are named "Bonus" plus the row ID, and their class is matched from the
            // Effect text.
            bonus.bonusEffectPrefab ??= MatchAssets.Prefab<BaseBonusEffect>("Bonus" + bonus.ID, GameType(bonus.Effect, typeof(BaseBonusEffect)));
        }
    }

    /// <summary>The game class of that base whose name starts with the squeezed name ("Move Speed Up" → MoveSpeedUpAbility).</summary>
    static Type GameType(string name, Type baseType)
    {
        // Searches only GameDB's assembly, among concrete classes assignable to baseType, which
        // can include baseType itself.
        string key = Key(name);
        // Ordering by name length makes the shortest prefix match win. An empty key matches
        // nothing, so baseType is returned.
        return typeof(GameDB).Assembly.GetTypes().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract)
            .OrderBy(t => t.Name.Length).FirstOrDefault(t => key.Length > 0 && t.Name.ToLowerInvariant().StartsWith(key)) ?? baseType;
    }

    static string Key(string name)
    {
        // A null name becomes empty. Spaces, underscores and hyphens are dropped and the result is
        // lowercased, so "Heal_Bomb" and "heal bomb" both give "healbomb".
        return (name ?? "").Replace(" ", "").Replace("_", "").Replace("-", "").ToLowerInvariant();
    }

    static Component Made(string name)
    {
        string key = Key(name);
        Component prefab;
        // Unity's overloaded == makes a destroyed cached component compare equal to null, so it
        // gets rebuilt. A missing key also leads to a build.
        if (!made.TryGetValue(key, out prefab) || prefab == null)
        {
            using (EngineLoop.AssetScope())
            {
                // Build runs inside EngineLoop.AssetScope, which is the same scope MobAssets uses
                // for its prefabs.
                prefab = Build(key);
                // Fill runs only after Build returns, so every part and reference of the prefab is
                // in place. Clearing the list afterwards keeps the next build separate.
                built.ForEach(Fill);
                built.Clear();
            }
            made[key] = prefab;
        }
        return prefab;
    }

    static Component Build(string key)
    {
        // Keys are the squeezed forms of skill CodeNames, ability SkillNames and "Gun" plus a
        // weapon CodeName. Any other key returns null.
        switch (key)
        {
            case "sockpistol":
                var sock = Node<SockPistol>("SockPistol", 0.2f);
                sock.destroyEffect = MatchAssets.Effect("SockHit");
                sock.sockEffectPrefab = MatchAssets.Prefab<SockEffect>("SockEffect");
                sock.shockPrefab = MatchAssets.Effect("Shock");
                return sock;
            case "freeze":
                var freeze = Node<Freeze>("Freeze", 0.2f);
                freeze.destroyEffect = MatchAssets.Effect("FreezeHit");
                freeze.freezeEffectPrefab = MatchAssets.Prefab<FreezeEffect>("FreezeEffect");
                return freeze;
            case "burngrenade":
                var burn = Grenade<BurnGrenade>("BurnGrenade");
                // The burn zone gets radius 1.5 and no lifetime, so Node adds no AutoDisable.
                burn.burnPrefab = Node<BurnSkillExploision>("BurnZone", 1.5f);
                burn.burnPrefab.burnEffectPrefab = MatchAssets.Prefab<BurnEffect>("BurnEffect");
                return burn;
            case "healbomb":
                var heal = Grenade<HealBomb>("HealBomb");
                heal.destroyEffect = MatchAssets.Effect("HealBombHit");
                heal.healExploisionPrefab = Node<HealBombExploision>("HealZone", 1.5f);
                heal.healExploisionPrefab.regenEffectPrefab = MatchAssets.Prefab<RegenEffect>("RegenEffect");
                return heal;
            case "snarebomb":
                var snare = Grenade<SnareBomb>("SnareBomb");
                // The third argument gives the snare zone an AutoDisable with timeOutDefault 0.5.
                snare.snareBombExploisionPrefab = Node<SnareBombExploision>("SnareZone", 1.5f, 0.5f);
                snare.snareBombExploisionPrefab.slowEffectPrefab = MatchAssets.Prefab<SlowEffect>("SlowEffect");
                return snare;
            case "healblast":
                var blast = Node<HealBlast>("HealBlast", 1.5f);
                blast.regenEffectPrefab = MatchAssets.Prefab<RegenEffect>("RegenEffect");
                return blast;
            case "lightningtrap":
                var trap = Node<LightningTrap>("LightningTrap", 0.5f);
                trap.rangeObj = Child(trap.gameObject, "rangeObj");
                trap.effect = Child(trap.gameObject, "effect");
                trap.explosionPrefab = Node<LightningTrapExplosion>("LightningBlast", 1.5f, 0.5f);
                trap.explosionPrefab.sockEffectPrefab = MatchAssets.Prefab<SockEffect>("SockEffect");
                return trap;
            case "trappoison":
                var poison = Node<TrapPoison>("TrapPoison", 0.5f);
                poison.icon = Child(poison.gameObject, "icon");
                poison.icon.AddComponent<SpriteRenderer>();
                poison.rangeObj = Child(poison.gameObject, "rangeObj");
                poison.poisonExplosionPrefab = Node<TrapPoisonExplosion>("PoisonBlast", 1.5f, 0.5f);
                poison.poisonExplosionPrefab.poisonEffectPrefab = MatchAssets.Prefab<PoisonEffect>("PoisonEffect");
                return poison;
            case "shield":
                var shield = Node<Shield>("Shield", 0.7f);
                shield.shieldHealth = shield.gameObject.AddComponent<ShieldHealth>();
                // The health component is pointed back at its shield, so the two reference each
                // other.
                shield.shieldHealth.shield = shield;
                shield.shieldHealth.healthProcess = Child(shield.gameObject, "healthProcess");
                return shield;
            case "blink":
                // Radius 0 leaves Blink with only a sprite, with no body or collider.
                var blink = Node<BlinkSkill>("Blink", 0f);
                blink.blinkInPrefab = MatchAssets.Effect("BlinkIn");
                blink.blinkOutPrefab = MatchAssets.Effect("BlinkOut");
                return blink;
            case "dash":
                var dash = Node<DashSkill>("Dash", 0f);
                dash.dashEffectFront = Trail(dash, "dashEffectFront");
                dash.dashEffectBack = Trail(dash, "dashEffectBack");
                return dash;
            case "buffmovespeed":
                var buff = Node<BuffMoveSpeed>("BuffMoveSpeed", 0f);
                buff.skillEffectPrefab = MatchAssets.Effect("SpeedAura");
                // Saved inactive: its OnDisable undoes the buff, so a copy runs it only after a cast.
                buff.gameObject.SetActive(false);
                return buff;
            case "powerupcapsule":
                return Node<PowerUpCapsule>("PowerUpCapsule", 0f);
            case "knockbackforce":
                return Node<KnockBackForce>("KnockBackForce", 1.5f);
            case "reflection":
                var mirror = Node<Reflection>("Reflection", 0.8f);
                // This is a bit mask covering layers 20 and 21, which equals 3145728.
                mirror.layerReflection = (1 << 20) | (1 << 21);
                return mirror;
            case "knockbackgrenade":
                var grenade = Node<KnockbackGrenade>("KnockbackGrenade", 0f);
                var effect = Node<KnockbackGrenadeEffect>("KnockbackBlast", 2f, 0.5f);
                effect.effect = MatchAssets.Effect("KnockbackBlastFx");
                // knockBackEffectPrefab is non-public and is set by reflection. If the field were
                // absent, GetField would return null and SetValue would throw.
                typeof(KnockbackGrenade).GetField("knockBackEffectPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(grenade, effect);
                return grenade;
            case "wallrush":
                var rush = Node<WallRush>("WallRush", 0.45f);
                rush.effectDestroy = Node<WallRushEffect>("WallRushBlast", 1.5f, 0.5f).gameObject;
                return rush;
            case "icytornado":
                return Node<IcyTornado>("IcyTornado", 1.5f);
            case "gun":
                return Ammo(typeof(StraightAmmor), typeof(BaseBullet), BULLET_TYPE.NORMAL);
            case "gunbouncer":
                // Bullet already gives each bullet a trigger circle. This adds a second, solid
                // circle with a fully bouncy material, plus a wall mask for layer 12.
                return Ammo(typeof(StraightAmmor), typeof(BounceWall), BULLET_TYPE.BOUNCE_WALL, b =>
                {
                    var body = b.gameObject.AddComponent<CircleCollider2D>();
                    body.radius = 0.1f;
                    body.sharedMaterial = new PhysicsMaterial2D("Bouncy") { bounciness = 1f };
                    b.layerWall = 1 << 12;
                    // Here bounceWallEffect is also non-public and is set by reflection, once for
                    // each of the two bullets.
                    typeof(BounceWall).GetField("bounceWallEffect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(b, MatchAssets.Effect("BounceSpark"));
                });
            case "gunchaingun":
                return Ammo(typeof(StraightAmmor), typeof(BounceEnemy), BULLET_TYPE.BOUNCE_ENEMY);
            case "gunrocket":
                // The blast is made on the rocket's own layer, so the player-side and enemy-side
                // rockets each get a blast on their side.
                return Ammo(typeof(StraightAmmor), typeof(AOEBullet), BULLET_TYPE.AOE, b => ((AOEBullet)b).aoePrefab = Blast(b.gameObject.layer));
            case "gunvenom":
                return Ammo(typeof(StraightAmmor), typeof(OvertimeBullet), BULLET_TYPE.OVERTIME, b => ((OvertimeBullet)b).effectDamage = MatchAssets.Prefab<BulletOverTimeEffect>("VenomEffect"));
            case "gunpiercer":
                return Ammo(typeof(StraightAmmor), typeof(PenatrateBullet), BULLET_TYPE.PENATRATE);
            case "gunscatter":
                // The scatter shot's child is a plain bullet on the same layer as its parent.
                return Ammo(typeof(StraightAmmor), typeof(SpreadBullet), BULLET_TYPE.SPREAD, b => ((SpreadBullet)b).bulletChild = Bullet(typeof(BaseBullet), BULLET_TYPE.NORMAL, b.gameObject.layer));
            case "gunflamer":
                return Ammo(typeof(FlameThrower), typeof(PenatrateBullet), BULLET_TYPE.PENATRATE, b =>
                {
                    // FlameThrowerBullet is given the penetrating bullet it sits beside. Reach 0.5
                    // then makes the hit area span 0 to 1 units ahead.
                    b.gameObject.AddComponent<FlameThrowerBullet>().bullet = (PenatrateBullet)b;
                    Reach(b, 0.5f);
                });
            case "gunmortar":
                return Ammo(typeof(HurlAmmor), typeof(HurlBullet), BULLET_TYPE.AOE, b =>
                {
                    ((HurlBullet)b).aoePrefab = Blast(b.gameObject.layer);
                    // The mortar's bullet carries an animator whose only clip is named "Warning".
                    // Bullet leaves AutoDel off for HurlBullet.
                    var animator = b.gameObject.AddComponent<Animator>();
                    animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Warning" } } };
                });
            case "gunwavegun":
                // A reach of 1.5 gives the wave a circle from 0 to 3 units ahead of the muzzle.
                return Ammo(typeof(WaveAmmor), typeof(PenatrateBullet), BULLET_TYPE.PENATRATE, b => Reach(b, 1.5f));
        }
        return null;
    }

    /// <summary>A gun's ammo with its player-side (layer 9) and enemy-side (14) bullets; fit adds a kind's own parts.</summary>
    static BaseAmmor Ammo(Type ammoType, Type bulletType, BULLET_TYPE kind, Action<BaseBullet> fit = null)
    {
        // The name comes from the enum's name, so the plain gun's object is "AmmoNORMAL".
        var go = new GameObject("Ammo" + kind);
        built.Add(go);
        var ammo = (BaseAmmor)go.AddComponent(ammoType);
        // fit is invoked once per bullet, so any parts it adds are duplicated on both the layer-9
        // and layer-14 copies.
        ammo.bulletPlayerPrefab = Bullet(bulletType, kind, 9, fit);
        ammo.bulletEnemyPrefab = Bullet(bulletType, kind, 14, fit);
        // The generic bulletPrefab slot defaults to the player-side bullet.
        ammo.bulletPrefab = ammo.bulletPlayerPrefab;
        return ammo;
    }

    static BaseBullet Bullet(Type type, BULLET_TYPE kind, int layer, Action<BaseBullet> fit = null)
    {
        var go = new GameObject(type.Name + layer);
        built.Add(go);
        go.layer = layer;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>();
        var circle = go.AddComponent<CircleCollider2D>();
        circle.isTrigger = true;
        circle.radius = 0.15f;
        var bullet = (BaseBullet)go.AddComponent(type);
        bullet.bulletType = kind;
        // Only HurlBullet is created with AutoDel off.
        bullet.AutoDel = type != typeof(HurlBullet);
        // fit runs last, after the layer, collider and bulletType are set, so it can read the
        // layer and override the collider.
        fit?.Invoke(bullet);
        return bullet;
    }

    /// <summary>A shot that is an area in front of the muzzle (a flame, a wave): its circle reaches 2r forward.</summary>
    static void Reach(BaseBullet bullet, float r)
    {
        var circle = bullet.GetComponent<CircleCollider2D>();
        // Shifting the circle forward by its own radius puts its back edge at the muzzle. For
        // example, r = 0.5 gives centre 0.5 and far edge 1.0.
        circle.radius = r;
        circle.offset = new Vector2(r, 0);
    }

    /// <summary>The blast of an exploding shot: a half-unit area (scaled to the shot's radius) that hits all inside.</summary>
    static BaseBullet Blast(int layer)
    {
        var blast = Bullet(typeof(PenatrateBullet), BULLET_TYPE.PENATRATE, layer);
        // The blast's trigger circle is widened from Bullet's 0.15 to 0.5.
        blast.GetComponent<CircleCollider2D>().radius = 0.5f;
        return blast;
    }

    /// <summary>An object with a sprite and the component; with a radius, a trigger circle on its own kinematic body (it
    /// may ride on a character); with a lifetime, an AutoDisable that puts the area out after it.</summary>
    static T Node<T>(string name, float radius, float lifetime = 0f) where T : Component
    {
        var go = new GameObject(name);
        built.Add(go);
        go.AddComponent<SpriteRenderer>();
        // A radius of 0 or less yields a sprite-only object with no body or collider.
        if (radius > 0)
        {
            // The kinematic body is not moved by physics forces.
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            var circle = go.AddComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = radius;
        }
        if (lifetime > 0)
        {
            // A lifetime of 0 adds no AutoDisable, so the object stays up until something else
            // disables it.
            go.AddComponent<AutoDisable>().timeOutDefault = lifetime;
        }
        // T is added last, after its collider, body and AutoDisable already exist on the object.
        return go.AddComponent<T>();
    }

    static T Grenade<T>(string name) where T : BaseSkillGrenade
    {
        // Grenades have no collider of their own, because radius 0 is passed to Node.
        var grenade = Node<T>(name, 0f);
        grenade.autoRotate = true;
        // The grenade's autoRotate is switched on with speedRotate set to 360.
        grenade.speedRotate = 360f;
        return grenade;
    }

    /// <summary>The after-images of a dash: mesh copies that trail the hero's skeleton.</summary>
    static DashEffect Trail(DashSkill dash, string name)
    {
        var trail = Child(dash.gameObject, name).AddComponent<DashEffect>();
        trail.distanceFactor = 0.05f;
        // Three children named mesh0 to mesh2 are created, each with a MeshFilter and
        // MeshRenderer. Their renderers form meshRenders in that order.
        trail.meshRenders = Enumerable.Range(0, 3).Select(i =>
        {
            var copy = Child(trail.gameObject, "mesh" + i);
            copy.AddComponent<MeshFilter>();
            return copy.AddComponent<MeshRenderer>();
        }).ToArray();
        return trail;
    }
}
