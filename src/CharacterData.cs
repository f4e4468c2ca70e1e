/*
 * Holds a character's loadout and converts it to and from a text form: a skin number, a weapon,
 * two skill slots and four passive slots. Parsing splits the text on underscores, turns each field
 * into integers and resolves the IDs through the GameDB stat managers. Writing the text reverses
 * this, joining the skill and passive IDs with colons and skipping empty slots, so a parsed string
 * fills slots from index 0.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData
{
#region CHARACTER DEPENDENCT
    //Character dependent
    [SerializeField]
    public int heroSkin;
    [SerializeField]
    public WeaponStat weapon;
    [SerializeField]
    public SkillStat[] skills=new SkillStat[2];
    [SerializeField]
    public Passive[] passives=new Passive[4];
   #endregion
    
   /// <summary>
   /// Expects "skin_weapon_skills" with an optional "_passives" field. int.Parse throws on any
   /// non-numeric piece, and a string with fewer than three fields throws when indexed.
   /// </summary>
   public void ConvertStringToCharacterData(string stringData){
        var dataArray = stringData.Split('_');
        //set skin for Character
        this.heroSkin = int.Parse(dataArray[0]);
        //Get Weapon info 
        var weaponID = int.Parse(dataArray[1]);
        this.weapon = GameDB.Instance.weaponStatManager.GetWeaponByID(weaponID);

        //Get skill info 
        var skillArray = dataArray[2];
        // An empty skill field leaves the skills array as it was. The colon-separated IDs fill
        // slots from index 0, and since the array has two slots the field holds at most two IDs.
        if(!string.IsNullOrEmpty(skillArray)){
            var skillElements = skillArray.Split(':');
            if(skillElements.Length>0){
                for (int i = 0; i < skillElements.Length; i++)
                {
                   var skillID = int.Parse(skillElements[i]);
                   skills[i] = GameDB.Instance.skillStatManager.GetSkillByID(skillID);
                }
            }
        }
        //Get passive info
        if(dataArray.Length>3){
            // The passive field is optional and may be empty. It holds up to four colon-separated
            // IDs, one per slot.
            var passiveArray = dataArray[3];
            if(!string.IsNullOrEmpty(passiveArray)){
                var passiveElements = passiveArray.Split(':');
                
                if(passiveElements.Length>0){
                    for (int i = 0; i < passiveElements.Length; i++)
                    {
                        var passiveID = int.Parse(passiveElements[i]);
                        passives[i] = GameDB.Instance.passiveStatManager.GetPassiveById(passiveID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Worked example: skin 3, weapon ID 7, skills [5, null], passives [1, 2, null, null] gives
    /// "3_7_5_1:2". The underscore after the skills is always written, even when the passive field
    /// ends up empty.
    /// </summary>
    public string ConvertCharacterDataToString(){
        string dataString = string.Empty;

        //Skin Info
        dataString += this.heroSkin+"_";

        //Weapon Info 
        dataString += this.weapon.ID + "_";

        //Skill Info 
        var skillCount = 0;
        for (int s = 0; s < this.skills.Length; s++)
        {
            if(this.skills[s]!=null){
                if(skillCount > 0){
                    dataString += ":";
                }
                dataString += this.skills[s].ID;
                skillCount += 1;
            }
        }
        dataString += "_";
        //Passive Info 
        var passiveCount = 0;
        for (int p = 0; p < this.passives.Length; p++)
        {
            if(this.passives[p]!=null){
                if(passiveCount>0){
                    dataString+=":";
                }
                dataString += this.passives[p].ID;
                passiveCount+=1;
            }
        }
        Debug.Log("Data convert: "+ dataString);
        return dataString;
    }
}
