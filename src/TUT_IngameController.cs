/*
 * Drives the second in-match tutorial, which exists only when tutorial 1 is done and tutorial 2 is
 * not. Game events start steps: one second after the match starts, when a rune appears (after the
 * camera pans to it), and when the local player takes a rune. Each step pauses time, highlights an
 * object from objectTut and shows text from stringTut. HideTut resumes time, advances
 * indexIntroduction and shows the next step at once while it is below 4; otherwise it saves
 * completion. When an ability becomes available, a separate step highlights the ability button.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TUT_IngameController : MonoBehaviour
{
    public GameObject panelTut;
    public string stringScore;
    public string stringTime;
    public string stringRune;
    public string stringAbility;
    public string[] stringTut;
    public GameObject hand;
    public VerticalLayoutGroup verticalLayout;
    public TUT_NPCPopup popupNPC;
    public GameObject panelRune;
    public Image imageRune;
    public Sprite spriteRune1;
    public Sprite spriteRune2;
    public Button buttonClose;
    private int indexIntroduction;
    public System.Collections.Generic.List<GameObject> objectTut;
    private GameObject currentObj;
    public ClockUIController clock;
    private Camera cam;

    private void Awake()
    {
        // Destroying the object in Awake keeps Start from registering any event handlers.
        if (DataManager.IsCompleleTut(2) || !DataManager.IsCompleleTut(1))
            DestroyImmediate(gameObject);
    }

    void Start()
    {
        GameUtils.AddHandler<GameEvent.PvPEvent.StartGame>(OnStartGame);
        GameUtils.AddHandler<GameEvent.PvPEvent.AbilityAvailable>(OnAbilityAvailable);
        GameUtils.AddHandler<GameEvent.PvPEvent.RuneAppear>(OnRuneAppear);
        GameUtils.AddHandler<GameEvent.PvPEvent.ItemRuneUpdateTaker>(OnTouchRune);
    }

    void Update()
    {

    }

    public void ShowIntroduction()
    {
        // timeScale 0 freezes gameplay, and the clock is paused separately through isPauseTime.
        Time.timeScale = 0;
        if (clock == null)
        {
            clock = GetComponent<ClockUIController>();
        }
        if (clock != null)
        {
            clock.isPauseTime = true;
        }
        panelTut.SetActive(true);
        hand.gameObject.SetActive(false);
        // Steps past the end of objectTut show only text, with no highlighted object or hand.
        if (objectTut.Count > indexIntroduction)
        {
            currentObj = objectTut[indexIntroduction];
            currentObj.SetActive(true);
            Canvas canvas = currentObj.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI";
            hand.gameObject.SetActive(true);
            hand.transform.position = objectTut[indexIntroduction].transform.position;
            hand.GetComponentInChildren<Animator>().SetBool("Moving", false);
            hand.GetComponentInChildren<Animator>().SetBool("Click", true);
        }

        if (stringTut.Length > indexIntroduction)
        {
            // Step 1 puts the popup at the bottom and turns the hand by -70 degrees, while every
            // other step uses the top and no rotation.
            if (indexIntroduction == 1)
            {
                verticalLayout.childAlignment = TextAnchor.LowerRight;
                hand.transform.localEulerAngles = new Vector3(0, 0, -70f);
            }
            else
            {
                verticalLayout.childAlignment = TextAnchor.UpperRight;
                hand.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            popupNPC.gameObject.SetActive(true);
            // A '|' in the stored texts becomes a line break.
            popupNPC.ShowPopup(stringTut[indexIntroduction].Replace("|","\n"), true, -1f);
        }
        // Steps 2 and 3 each show the rune panel with their own rune sprite.
        if (indexIntroduction == 2)
        {
            imageRune.sprite = spriteRune1;
            panelRune.SetActive(true);
        }
        else if (indexIntroduction == 3)
        {
            imageRune.sprite = spriteRune2;
            panelRune.SetActive(true);
        }
    }

    public void HideTut()
    {
        Time.timeScale = 1;
        if (clock == null)
        {
            clock = GetComponent<ClockUIController>();
        }
        if (clock != null)
        {
            clock.isPauseTime = false;
        }
        // The index is incremented before the check, so hiding step 3 gives 4, which saves
        // tutorial 2 instead of showing another step.
        indexIntroduction++;
        panelTut.SetActive(false);
        if (currentObj != null)
        {
            Canvas canvas = currentObj.GetComponent<Canvas>();
            canvas.sortingLayerName = "Default";
            canvas.overrideSorting = false;
            // Sorting is reset first because Destroy only takes effect at the end of the frame.
            Destroy(canvas);
            currentObj = null;
        }
        if (indexIntroduction < 4)
        {
            ShowIntroduction();
        } else
        {
            DataManager.CompleteTut(2);
        }
    }

    private void OnStartGame(GameEvent.PvPEvent.StartGame obj)
    {
        Debug.Log("START GAME");
        StartCoroutine(IEShowIntro());
    }
    
    private IEnumerator IEShowIntro()
    {
        yield return new WaitForSeconds(1);
        ShowIntroduction();
    }

    private void OnRuneAppear(GameEvent.PvPEvent.RuneAppear obj)
    {
        
        // Clears the main text and pans the camera to the rune. Unsubscribing means only the first
        // rune triggers this.
        PvPManager.Instance.SetMainText(string.Empty, Color.white, 0f, false);
        MoveCamToRune(obj.Rune.transform.position);
        GameUtils.RemoveHandler<GameEvent.PvPEvent.RuneAppear>(OnRuneAppear);
    }

    private void MoveCamToRune(Vector3 runePos)
    {
        Time.timeScale = 0;
        cam = Camera.main;
        runePos.z = cam.transform.position.z;
        // SetUpdate(true) runs the tween on unscaled time, which is needed because timeScale was
        // just set to 0. Copying the camera's z keeps its depth unchanged.
        cam.transform.DOMove(runePos, 1f).SetUpdate(true).onComplete += OnCompleteMove;
    }

    private void OnCompleteMove()
    {
        ShowIntroduction();
    }

    private void OnTouchRune(GameEvent.PvPEvent.ItemRuneUpdateTaker obj)
    {
        // Only a rune item taken by the local player counts, and the handler then unsubscribes.
        if (obj.itemRune.itemType == ItemType.RUNE && obj.character == PvPManager.MyPlayer)
        {
            ShowIntroduction();
            GameUtils.RemoveHandler<GameEvent.PvPEvent.ItemRuneUpdateTaker>(OnTouchRune);
        }
    }

    private void OnAbilityAvailable(GameEvent.PvPEvent.AbilityAvailable obj)
    {
        GameUtils.RemoveHandler<GameEvent.PvPEvent.AbilityAvailable>(OnAbilityAvailable);
        ShowIntroductionAbility();
    }

    private void ShowIntroductionAbility()
    {
        Time.timeScale = 0;
        panelRune.SetActive(false);
        panelTut.SetActive(true);
        // This step skips objectTut and highlights the ability button directly, using the last
        // entry of stringTut as its text.
        currentObj = Singleton<GUIManager>.Instance.buttonAbility.gameObject;
        Canvas canvas = currentObj.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        hand.SetActive(true);
        hand.transform.position = currentObj.transform.position;
        hand.GetComponentInChildren<Animator>().SetBool("Moving", false);
        hand.GetComponentInChildren<Animator>().SetBool("Click", true);
        verticalLayout.childAlignment = TextAnchor.UpperRight;
        hand.transform.localEulerAngles = new Vector3(0, 0, 0);
        popupNPC.gameObject.SetActive(true);
        popupNPC.ShowPopup(stringTut[stringTut.Length - 1], true, -1f);
        StartCoroutine(IEShowIntroAbility());
    }

    private IEnumerator IEShowIntroAbility()
    {
        // The close button stays disabled for 1.5 seconds of real time, measured unscaled because
        // time is frozen.
        buttonClose.interactable = false;
        yield return new WaitForSecondsRealtime(1.5f);
        buttonClose.interactable = true;
    }
}
