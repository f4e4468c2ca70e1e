/*
 * Shows the user's level, a points bar and a "points/requirement" text. Below level 13 the
 * requirement is the EXP entry for the next level. RefreshPanel redraws from stored data. An
 * animated gain saves the new points, then tweens the bar. If the gain reaches the requirement,
 * the bar only fills to it, and OnLevelUp then raises the level, subtracts the requirement and
 * opens the level-up panel. Closing that panel calls CheckCurrentPoint, which tweens the remainder
 * or repeats the level up, so several level ups happen one after another.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelUserPoint : MonoBehaviour
{
    [SerializeField] Text textLevel;
    [SerializeField] public Transform panelLevel;
    [SerializeField] Image imageProcess;
    [SerializeField] Text textProcess;
    [SerializeField] PanelUserLevelUnlock panelUserUnlock;
   
    int targetPoint;
    float currentPoint;
    float newPointAfterLevelUp;
    /// <summary>
    /// The requirement the bar is measured against. It is set by RefreshPanel or CheckCurrentPoint
    /// and read by the tween setter and OnLevelUp.
    /// </summary>
    int nextLevelEXP;
    bool isShowLevelUp;

    private void Awake()
    {
        GameDelegate.onPointChanged += RefreshPanel;
        GameDelegate.onPointChangedWithAnim += OnPointChangeWithAnim;
    }

    private void OnEnable()
    {
        
        RefreshPanel();
    }

    public void RefreshPanel()
    {
        int point = DataManager.GetUserPoint();
        int level = DataManager.GetUserLevel();

        UEXP uEXP;
        // Below 13 the requirement is for level + 1. At 13 or above, the level-13 entry is reused
        // as the cap.
        if (level < 13)
        {
            uEXP = GameDB.Instance.EXPManager.GetEXPByLevel(level+1);
            if (textLevel != null)
            {
                textLevel.text = level + "";
            }
        }
        else
        {
            uEXP = GameDB.Instance.EXPManager.GetEXPByLevel(13);
            if (textLevel != null)
            {
                textLevel.text = level + "";
            }
        }
        nextLevelEXP = uEXP.UEXPRequirement;
        if (textProcess != null)
        {
            textProcess.text = point + "/" + nextLevelEXP;
        }
   
        // At the cap with points at or over the requirement, the text reads "MAX" in the max
        // colour. Otherwise the cap keeps the numeric text and its current colour.
        if(level >= 13)
        {
            if (point >= nextLevelEXP)
            {              
                textProcess.text = "MAX";
                imageProcess.color = GameConfigurations.Instance.colorUserPointMax;
            }
        } 
        else
        {
            if(point >= nextLevelEXP)
            {
                Debug.Log("Level Up");
            }
            imageProcess.color = GameConfigurations.Instance.colorUserPointNormal;          
        }

        // Cast to float so the ratio is not integer division. For example, 30 points of 100 gives
        // 0.3.
        imageProcess.fillAmount = (float)point / nextLevelEXP;
    }

    float GetCurrentValue()
    {
        return currentPoint;
    }

    void SetCurrentValue(float value)
    {
        // Tween setter. The text is whole points over the requirement, and the fill uses the same
        // ratio as RefreshPanel.
        currentPoint = value;
        if (textProcess != null)
        {
            textProcess.text = (int)currentPoint + "/" + nextLevelEXP;
        }
        if (imageProcess != null)
        {
            imageProcess.fillAmount = (float)currentPoint / nextLevelEXP;
        }
    }

    void OnPointChangeWithAnim(int target, float time, float delay)
    {
        isShowLevelUp = false;
        // The old stored points are read before being overwritten, because they are the tween's
        // start value.
        currentPoint = DataManager.GetUserPoint();
        DataManager.SetUserPoint(target);
        targetPoint = target;
        // Uses nextLevelEXP from the last refresh; a full bar tweens only to the requirement and
        // the level up carries the rest. At level 13 or above no level up follows.
        if (target >= nextLevelEXP && DataManager.GetUserLevel() < 13)
        {
            DOTween.To(GetCurrentValue, SetCurrentValue, nextLevelEXP, time)
                         .SetDelay(delay)
                         .onComplete += OnLevelUp;
        }
        else
        {
            DOTween.To(GetCurrentValue, SetCurrentValue, target, time)
                         .SetDelay(delay);
        }
    }

    /// <summary>
    /// Runs when the level-up panel closes. It re-reads level and points, which OnLevelUp has
    /// already changed, and sets nextLevelEXP to the new level's requirement. For example, 250
    /// points against a requirement of 200 tweens to 200 and levels up again, leaving 50. At level
    /// 13 or above only the level text is updated.
    /// </summary>
    public void CheckCurrentPoint()
    {
        int point = DataManager.GetUserPoint();
        int level = DataManager.GetUserLevel();
       
        if (textLevel != null)
        {
            textLevel.text = level + "";
        }

        if(level < 13)
        {
            UEXP uEXP = GameDB.Instance.EXPManager.GetEXPByLevel(level + 1);
            int uEXPRequirement = uEXP.UEXPRequirement;

            nextLevelEXP = uEXPRequirement;
            if (point >= uEXPRequirement)
            {
                // Since currentPoint was zeroed in OnLevelUp, this tween fills from an empty bar.
                DOTween.To(GetCurrentValue, SetCurrentValue, uEXPRequirement, 1f)
                             .SetDelay(0f)
                             .onComplete += OnLevelUp;
            }
            else
            {
                DOTween.To(GetCurrentValue, SetCurrentValue, point, 1f)
                             .SetDelay(0f);
            }
        }

        
    }

    /// <summary>
    /// Level and points are saved before the panel opens. For example, 130 stored points with a
    /// requirement of 100 becomes the next level with 30 points.
    /// </summary>
    private void OnLevelUp()
    {
        int currentLevel = DataManager.GetUserLevel();
        DataManager.SetUserLevel(currentLevel + 1);
        DataManager.SetUserPoint(DataManager.GetUserPoint() - nextLevelEXP);
        var panelLevelUp = PanelUserLevelUp.Instance();
        panelLevelUp.SetLevelUp(currentLevel + 1);
        // Closing the panel calls CheckCurrentPoint, which carries any extra points into the next
        // bar.
        panelLevelUp.OnClosePanel = CheckCurrentPoint;
        panelLevelUp.gameObject.SetActive(true);
        // Resets the tween start so the next bar begins empty.
        currentPoint = 0;
    }

    /// <summary>
    /// Only puts the next level number into the level-up panel. It does not change stored data or
    /// show the panel.
    /// </summary>
    public void TestLevelUp ()
    {      
        var panelLevelUp = PanelUserLevelUp.Instance();
        panelLevelUp.SetLevelUp(DataManager.GetUserLevel() + 1);
    }

    /// <summary>
    /// Handlers are added once in Awake and removed when the panel goes, so a hidden panel still
    /// hears them after it is shown again.
    /// </summary>
    private void OnDestroy()
    {
        GameDelegate.onPointChanged -= RefreshPanel;
        GameDelegate.onPointChangedWithAnim -= OnPointChangeWithAnim;
    }

    public void ShowCardUnlock()
    {
        panelUserUnlock.gameObject.SetActive(true);
    }
}
