/*
 * Runs a skill button's cooldown and its active marker. Reset starts a countdown from timeCooldown
 * and disables the Button. Update then shrinks the cooldown image fill each frame and turns the
 * Button back on once the countdown reaches zero. ActiveSkill toggles the marker object, and
 * DeActive forces it off.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonSkillController : MonoBehaviour
{
    public float timeCooldown;
    public Image imageCooldown;
    public GameObject objectActiveSKill;
    public bool isActive;
    public TYPE_SKILL typeSkill = TYPE_SKILL.ACTIVE_MANUAL;
    float timeOut;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (timeOut > 0)
        {
            timeOut -= Time.deltaTime;
            // The fill falls from 1 toward 0. For example, timeCooldown 5 with 2 seconds left
            // gives 0.4.
            imageCooldown.fillAmount = timeOut / timeCooldown;
        }
        else
        {
            // Runs every idle frame, so the Button is re-enabled as soon as timeOut drops to zero
            // or below.
            GetComponent<Button>().enabled = true;
        }
    }

    public void Reset()
    {
        // Filling timeOut to the full cooldown makes the image start at fillAmount 1.
        timeOut = timeCooldown;
        GetComponent<Button>().enabled = false;
        imageCooldown.fillAmount = timeOut / timeCooldown;
    }

    public void ActiveSkill()
    {
        isActive = !isActive;
        objectActiveSKill.SetActive(isActive);
    }

    public void DeActive()
    {
        isActive = false;
        objectActiveSKill.SetActive(isActive);
    }
}
