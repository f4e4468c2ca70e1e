/*
 * Offers two starter packs after the first match: one with a random rare skill card and one with a
 * random epic passive card, chosen in Start. Escape stays disabled until SelectPack marks the
 * starter pack as taken.
 */
using UnityEngine;

public class PanelFirstMatchCompleted : MonoBehaviour
{
    public SkillStat[] skillStatRare;
    public Passive[] passiveEpic;

    public PanelStarterPack pack1;
    public PanelStarterPack pack2;
    // Use this for initialization
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so every index is valid, but the array
        // must not be empty.
        SkillStat skill = skillStatRare[Random.Range(0, skillStatRare.Length)];
        pack1.skill = skill;
        pack1.numberSkillCard = 1;
        pack1.numberPassive = 0;
        Passive passive = passiveEpic[Random.Range(0, passiveEpic.Length)];
        pack2.passive = passive;
        pack2.numberPassive = 1;
        pack2.numberSkillCard = 0;
        GameContext.isDisableEscape = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SelectPack()
    {
        DataManager.IsGetStarterPack = true;
        GameContext.isDisableEscape = false;
    }
}
