/*
 * Holds references to the game's stat and content managers. On the first read of Instance, the
 * component is loaded from Resources at Data/GameDB and then kept in a static field. The AI style
 * data comes instead from JSON stored in DataManager.
 */
using UnityEngine;

public class GameDB : MonoBehaviour
{
    private static GameDB _instance;
    public SkillStatManager skillStatManager;
    public SkillStatManager skillStatManager_Mob;
    public PassiveStatManager passiveStatManager;
    public Mob_ActionStatManager mob_actionStatManager;
    public WeaponStatManager weaponStatManager;
    public HeroStatManager heroStatManager;
    public BonusEffectManager bonusEffectManager;
    public SummonManager summmonManager;
    public ShopItemManager shopItemManager;
    public ShopCardManager shopCardManager;
    public UEXPManager EXPManager;
    public ChestManager chestManager;
    public ChestContentManager chestContentManager;
    public UpstarManager upStarManager;
    public GameModeRuleManager gameModeRuleManager;
    public ChestCycleRegularManager chestCycleRegularManager;
   


    public static GameDB Instance
    {
        get
        {
            // If the load fails, _instance stays null, so the next access loads again.
            if (_instance == null)
            {
                _instance = Resources.Load<GameDB>("Data/GameDB") as GameDB;
                Debug.Log("<color=red>LOAD GAMEDB</color>");
            }

            return _instance;
        }
    }

    public AIStyleManager aiStyleManager
    {
        get
        {
            // The JSON is parsed again on every read, giving a new object each time, so changes
            // made to the result are not kept.
            return JsonUtility.FromJson <AIStyleManager>(DataManager.aiStyleManagerData);
        }
    }
}
