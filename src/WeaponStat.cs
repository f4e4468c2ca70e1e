/*
 * Spreadsheet row for one weapon: its class, shooting and bullet types, rarity and numeric firing
 * values, plus the sprites, ammo and weapon prefabs, and the shake settings used in game.
 */
using UnityEngine;

[System.Serializable]
public class WeaponStat : ScriptableObject
{
    public int ID;
    public string CodeName;
    public HERO_CLASS HeroClass;
    public SHOOT_TYPE ShootType;
    public BULLET_TYPE BulletType;
    public RARITY Rarity;
    public string Description;
    public int Power;
    public int DamagePerBullet;
    public int BulletCountPerAmmo;
    public int BulletLine;
    public int AmmoCount;
    public float ShootDuration;
    public float AmmoRechargeTime;
    public float Speed;
    public float LifetimeDuration;
    public float BulletSize;
    public float Radius;
    public int OvertimePercent;
    public int TickRate;
    public int TickCount;
    public int Consecutive;
    public int MaxBounce;
    public float Angle;
    public int SpreadCount;
    public string Animation;
    public float Dps;
    public float SpreadLifeTime;
    public float BounceLifeTimeBonus;
    public float SpreadAngle;
    public float AmmoDelay;
    public bool canScale;

    public Sprite iconWeapon;

    public BaseAmmor baseAmmor;
    public CharacterWeapon weapon;

    [Header("Shop Data")]
    public Sprite imageOnCard;
    [Header("Equip Icon")]
    public Sprite imageOnButton;

    /// <summary>
    /// Firing and explosion each carry their own ShakeData, so each has its own duration, strength
    /// and vibrato.
    /// </summary>
    public ShakeData shakeFire;
    public ShakeData shakeExploision;
    
}
