/*
 * Shows the stored gem count in a text field and refreshes it each time the panel is enabled. An
 * animated change saves the new total at once, then counts the shown number from the old value to
 * the target with DOTween. When the tween finishes, RefreshGem resets the text to the stored
 * value. Handlers are added in Start and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelGem : MonoBehaviour
{
    [SerializeField] Text textGem;
    [SerializeField] public Transform imageGem;
    float currentGem;
    int targetGem;

    // Start is called before the first frame update
    void Start()
    {
        GameDelegate.onGemChange += RefreshGem;
        GameDelegate.onGemChangeWithAnim += OnGemChangeWithAnim;
    }

    private void OnEnable()
    {
        RefreshGem();
    }

    void RefreshGem()
    {
        int gem = DataManager.GetGem();
        if (textGem != null)
        {
            textGem.text = gem + "";
        }
    }

    private void OnDestroy()
    {
        GameDelegate.onGemChange -= RefreshGem;
        GameDelegate.onGemChangeWithAnim -= OnGemChangeWithAnim;
    }

    float GetCurrentValue()
    {
        return currentGem;
    }

    void SetCurrentValue(float value)
    {
        currentGem = value;
        if (textGem != null)
        {
            // The tweened float is cut to an int for display, so the number climbs in whole steps.
            textGem.text = (int)currentGem + "";
        }
    }

    void OnGemChangeWithAnim(int target, float time, float delay)
    {
        // Reads the old count before SetGem replaces it, because the tween starts from that old
        // value.
        currentGem = DataManager.GetGem();
        DataManager.SetGem(target);
        targetGem = target;
        // The onComplete refresh leaves the text showing whatever is stored when the tween ends,
        // including any change that arrived during it.
        DOTween.To(GetCurrentValue, SetCurrentValue, target, time)
            .SetDelay(delay)
            .onComplete += RefreshGem;
    }
}
