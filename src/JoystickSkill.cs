using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill joystick with no behaviour yet.
/// </summary>
public class JoystickSkill : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
