/*
 * NPC speech popup. Enabling it scales it up from zero over 0.2 unscaled seconds. ShowPopup sets
 * the text and places the NPC on the right or left. A positive timeDisable schedules a shrink that
 * then deactivates the object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TUT_NPCPopup : MonoBehaviour
{
    public Transform objNPC;
    public Transform objPanelText;
    public HorizontalLayoutGroup layout;
    public TextMeshProUGUI textTut;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        // SetUpdate(true) lets the pop-in play while timeScale is 0.
        transform.DOScale(Vector3.one, 0.2f).SetUpdate(true);
    }

    public void ShowPopup(string text, bool isRight, float timeDisable)
    {
        layout.childAlignment = isRight ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
        if (isRight)
        {
            objNPC.SetAsLastSibling();
        } else
        {
            objNPC.SetAsFirstSibling();
        }
        
        textTut.text = text;
        // Callers passing -1 leave the popup open until it is turned off by other means.
        if (timeDisable > 0)
        {
            Invoke("TurnOffPopup", timeDisable);
        }
    }

    public void TurnOffPopup()
    {
        transform.DOScale(Vector3.zero, 0.2f).onComplete += () =>
        {
            gameObject.SetActive(false);
        };
    }
}
