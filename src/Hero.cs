/*
 * Holds a hero's per-grade, per-level stat tables and assets, and flattens one grade and level
 * into a HeroData value. Grade selects the IntArray row, and level selects the entry inside it.
 */
using System;
using UnityEngine;

[Serializable]
public class Hero : ScriptableObject {
    public int ID;
    public string HeroName;
    public HERO_CLASS Class;
    public IntArray[] PassiveSlot;
    public IntArray[] Hp;
    public IntArray[] Armor;
    public float MoveSpeed;
    public float HitBox;
    public CharacterMainController HeroPrefab;
    public HE_HeroModel heroModel;
    public Sprite headIcon;
    public Sprite avatar;
    public HeroSkinCollection heroSkinCollection;
    public Ability ability;

    public HeroData GetHeroData(int level, int grade) {
        // Grade 3 and below map to row 0, and level 1 maps to index 0. For example, grade 5, level
        // 4 reads row 2, entry 3 of each table.
        grade = grade - 3;
        level--;
        if (grade < 0) grade = 0;
        if (level < 0) level = 0;

        // MoveSpeed and HitBox are the same at every grade and level.
        HeroData heroData = new HeroData(ID, HeroName, Class, PassiveSlot[grade].GetValue(level), Hp[grade].GetValue(level), Armor[grade].GetValue(level), MoveSpeed, HitBox);
        return heroData;
    }
}
public class HeroData {
    public int ID;
    public string HeroName;
    public HERO_CLASS Class;
    public int PassiveSlot;
    public int Hp;
    public int Armor;
    public float MoveSpeed;
    public float HitBox;

    public HeroData(int id, string name, HERO_CLASS heroClass, int passiveSlot, int hp, int armor, float speed, float hitbox) {
        this.ID = id;
        this.HeroName = name;
        this.Class = heroClass;
        this.PassiveSlot = passiveSlot;
        this.Hp = hp;
        this.Armor = armor;
        this.MoveSpeed = speed;
        this.HitBox = hitbox;
    }
}
