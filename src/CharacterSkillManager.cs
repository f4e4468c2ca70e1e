using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the buttons for active skills added at run time.
/// </summary>
public class CharacterSkillManager : MonoBehaviour
{
    public List<ButtonSkillController> listButtonSkillActive;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddActiveSkill(ButtonSkillController buttonSkill)
    {
        // No duplicate check; adding the same button twice lists it twice.
        listButtonSkillActive.Add(buttonSkill);
    }
}
