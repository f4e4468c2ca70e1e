using UnityEngine;

public class TestFakeInfoCreate : MonoBehaviour
{
    public float userLevel;
    public float grade;//0-common,1-rare,2-epic,3-legendary
    public float levelHero;
    public float weapon;
    public float skill;
    public float passive;
    public PlayerOnlineInfor info;
    // Start is called before the first frame update
    void Start()
    {
        // Built once at start. Changing these fields afterwards does not rebuild info.
        info = HeroEquipmentManager.GetPlayerOnlineInfo(userLevel, grade, levelHero, weapon, skill, passive);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
