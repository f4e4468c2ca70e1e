using UnityEngine;
using Xunit;

/// <summary>
/// A hero's stats per level and grade, and a weapon's damage per level as the character applies it.
/// </summary>
public class RulesHeroTests
{
    [Fact]
    public void HeroStatsComeFromTheRowOfTheGradeAndTheEntryOfTheLevel()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(5);
        HeroData data = hero.GetHeroData(2, 5);
        Assert.Equal(5002, data.Hp);
        Assert.Equal(5102, data.Armor);
        Assert.Equal(5202, data.PassiveSlot);
        // Grades up to 3 share the first row; level 0 reads as level 1.
        Assert.Equal(3001, hero.GetHeroData(0, 1).Hp);
        Assert.Equal(4003, hero.GetHeroData(3, 4).Hp);
        Assert.Null(GameDB.Instance.heroStatManager.GetHeroByID(9));
    }

    static CharacterWeaponController Character(WeaponStat stat, int level)
    {
        var go = new GameObject("Hero");
        CharacterWeaponController weapons = go.AddComponent<CharacterWeaponController>();
        var bar = new GameObject("AmmoBar");
        bar.transform.SetParent(go.transform);
        weapons.bulletCount = new GameObject("Ammo").AddComponent<SpriteRenderer>();
        weapons.bulletCount.transform.SetParent(bar.transform);
        weapons.objRange = new GameObject("Range");
        weapons.objRange.transform.SetParent(go.transform);
        weapons.ApplyWeapon(stat, level);
        return weapons;
    }

    [Fact]
    public void WeaponDamageGrowsFivePercentALevelFromLevelOne()
    {
        RulesFixture.Fresh();
        WeaponStat stat = RulesFixture.Weapon(7, RARITY.RARE);
        stat.DamagePerBullet = 100;
        stat.Speed = 10;
        stat.LifetimeDuration = 0.5f;
        stat.AmmoCount = 3;
        using (EngineLoop.AssetScope())
        {
            stat.baseAmmor = new GameObject("Ammo").AddComponent<BaseAmmor>();
        }

        CharacterWeaponController level3 = Character(stat, 3);
        Assert.Equal(110, level3.GetWeaponData().damage);
        Assert.Equal(110, level3.GetComponentInChildren<BaseAmmor>().currentDamage);
        Assert.Equal(5f, level3.currentRange);
        Assert.Equal(3, level3.numberShoot);
        // A second apply is ignored.
        level3.ApplyWeapon(stat, 9);
        Assert.Equal(110, level3.GetWeaponData().damage);

        // Levels below 1 count as 1: the base damage.
        Assert.Equal(100, Character(stat, 0).GetWeaponData().damage);

        // Spread bullets fly longer, which widens the range.
        stat.BulletType = BULLET_TYPE.SPREAD;
        stat.SpreadLifeTime = 0.5f;
        Assert.Equal(10f, Character(stat, 1).currentRange);
    }
}
