/*
 * Runs a step-by-step tutorial overlay. Each step brings one target object in front of the overlay
 * with its own sorting Canvas, puts the button and the hand pointer on it, and shows a popup text.
 * Awake either skips a finished tutorial and activates nextTUT, or sets up hero data and blocks
 * escape. A click removes the temporary Canvas, passes the click to the target's Button or turns
 * on its Toggle, and after a short delay shows the next step, until maxTut steps are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TUT_CanvasTut : MonoBehaviour
{
    public int tutNumber;
    public List<GameObject> objectTut;
    public int indexTut;
    public GameObject currentObj;
    public Button button;
    public string[] stringTut;
    public bool[] isPanelOnTop;
    public VerticalLayoutGroup verticalLayout;
    public TUT_NPCPopup popupNPC;
    public GameObject hand;
    public int maxTut = 6;
    private Vector3 pos;
    public TUT_CanvasTut nextTUT;

    private void Awake()
    {
        if (DataManager.IsCompleleTut(tutNumber))
        {
            if (nextTUT != null)
            {
                nextTUT.gameObject.SetActive(true);
            }
            // DestroyImmediate removes the object at once, so Start never runs and no step is
            // shown.
            DestroyImmediate(gameObject);
        }
        else
        {
            // Escape stays blocked until ShowObjectOnTut reaches the end of the steps.
            GameContext.isDisableEscape = true;
            DataManager.SetHeroOwned(5);
            if (DataManager.GetWeaponCard(5) < 2)
                DataManager.SetWeaponCard(5, 2);
            DataManager.SetHeroSelected(5);
        }
    }

    private void Start()
    {
        StartCoroutine(IEShowTut());
        button.onClick.AddListener(OnClickButton);
    }

    void Update()
    {

    }

    private IEnumerator IEShowTut()
    {
        hand.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        ShowObjectOnTut();
    }

    public void ShowObjectOnTut()
    {
        if (indexTut >= maxTut)
        {
            GameContext.isDisableEscape = false;
            gameObject.SetActive(false);
            // With maxTut at 6, indexTut is 6 when this branch is reached, so the tutorial is
            // saved as complete.
            if (indexTut > 2)
            {
                DataManager.CompleteTut(tutNumber);
            }
            if (nextTUT != null)
            {
                nextTUT.gameObject.SetActive(true);
            }
            return;
        }
        currentObj = objectTut[indexTut];
        currentObj.SetActive(true);
        // The added Canvas with overrideSorting draws the target above the tutorial panel, and
        // OnClickButton destroys it again.
        Canvas canvas = currentObj.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        hand.SetActive(true);
        hand.GetComponentInChildren<Animator>().SetBool("Moving", false);
        hand.GetComponentInChildren<Animator>().SetBool("Click", true);
        // The button takes the target's size and position so that it catches the click aimed at
        // the target.
        button.GetComponent<RectTransform>().sizeDelta = currentObj.GetComponent<RectTransform>().sizeDelta;
        pos = currentObj.transform.position;
        pos.z = 0;
        button.transform.position = pos;
        hand.transform.position = pos;
        verticalLayout.childAlignment = isPanelOnTop[indexTut] ? TextAnchor.UpperRight : TextAnchor.LowerRight;
        popupNPC.gameObject.SetActive(true);
        popupNPC.ShowPopup(stringTut[indexTut], true, -1f);
        // indexTut moves forward only here, so isPanelOnTop and stringTut above were read for the
        // step just shown.
        indexTut++;
    }

    private void OnClickButton()
    {
        DestroyImmediate(currentObj.GetComponent<Canvas>());
        if (currentObj.GetComponent<Button>() != null)
        {
            currentObj.GetComponent<Button>().onClick.Invoke();
        }
        else if (currentObj.GetComponent<Toggle>() != null)
        {
            currentObj.GetComponent<Toggle>().isOn = true;
        }
        StartCoroutine(IEShowTut());
    }

    public void AddComponent(GameObject obj)
    {
        objectTut.Add(obj);
    }
}
