/*
 * Shows the stored gold amount in a text field. A plain gold change rewrites the number at once.
 * An animated change saves the new total right away, then uses DOTween to count the shown value
 * from the old total to the new one after the delay. Handlers are added in Start and removed in
 * OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelCoin : MonoBehaviour
{
    [SerializeField] Text textCoin;
    [SerializeField] public Transform imageCoin;
    int targetGold;
    float currentGold;

    // Start is called before the first frame update
    void Start()
    {
        GameDelegate.onGoldChange += RefreshCoin;
        GameDelegate.onGoldChangeWithAnim += OnGoldChangeWithAnim;
    }

    private void OnEnable()
    {
        // Refreshes on enable only when GameContext.coinLastTime is 0. Otherwise the text keeps
        // whatever it last showed.
        if (GameContext.coinLastTime == 0)
        {
            RefreshCoin();
        }
    }

    void RefreshCoin()
    {
        int coin = DataManager.GetGold();
        if (textCoin != null)
        {
            textCoin.text = coin + "";
        }
    }

    float GetCurrentValue()
    {
        return currentGold;
    }


    /// <summary>
    /// Setter for the DOTween counter. The number shown is cut to an int, so 99.8 shows as 99.
    /// </summary>
    public void SetCurrentValue(float value)
    {
        currentGold = value;
        if (textCoin != null)
        {
            textCoin.text = (int)currentGold + "";
        }
    }

    void OnGoldChangeWithAnim(int target, float time, float delay)
    {
        // The tween starts from the old stored value, so it must be read before SetGold overwrites
        // it.
        currentGold = DataManager.GetGold();
        DataManager.SetGold(target);
        targetGold = target;
        // The tween always ends on the target, but unlike the gem panel nothing re-reads the
        // stored total afterwards.
        DOTween.To(GetCurrentValue, SetCurrentValue, target, time)
            .SetDelay(delay);
    }

    private void OnDestroy()
    {
        GameDelegate.onGoldChange -= RefreshCoin;
        GameDelegate.onGoldChangeWithAnim -= OnGoldChangeWithAnim;
    }
}
