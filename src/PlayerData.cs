/*
 * Updates stored gold, gems, points and hero stats through DataManager, whose setters save to
 * PlayerPrefs and forward each value to online user data, then fires the matching GameDelegate
 * event.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public static void ChangeGold (int currentGold)
    {
        DataManager.SetGold (currentGold);
        // Listeners run after the save, so they read the new value; the null check skips the call
        // when none are registered.
        if (GameDelegate.onGoldChange != null)
            GameDelegate.onGoldChange ();
    }

    public static void ChangeGem (int currentGem)
    {
        DataManager.SetGem (currentGem);

        if (GameDelegate.onGemChange != null)
            GameDelegate.onGemChange ();
    }

    public static void ChangePoint (int currentPoint)
    {
        DataManager.SetUserPoint (currentPoint);
 
        if (GameDelegate.onPointChanged != null)
            GameDelegate.onPointChanged ();
    }

    /// <summary>
    /// Changes the hero data.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="grade">Grade.</param>
    /// <param name="level">Level.</param>
    public static void ChangeHeroData (int idHero, int grade, int level)
    {
        // Resets EXP to zero before writing grade and level, and raises no change event.
        DataManager.SetHeroEXP (idHero, 0);
        DataManager.SetHeroGrade (idHero, grade);
        DataManager.SetHeroLevel (idHero, level);
    }

}
