/*
 * Runs the starter pack selection screen. After a half-second real-time wait it gives every pack
 * the info position and shows the packs and text, then shows the select button after another half
 * second. HideOtherPack and ShowAllPack switch between one pack's detail view and the full choice.
 * SelectPack applies the packs and marks tutorial step 0 complete.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PanelStarterPackController : MonoBehaviour
{
    [SerializeField] public Transform tranformPackInfo;
    [SerializeField] private PanelStarterPackInfo panelInfo;
    [SerializeField] private PanelStarterPack[] starterPacks;
    [SerializeField] private GameObject textTitle;
    [SerializeField] private Button buttonSelect;
    [SerializeField] private GameObject panelText;

    public Canvas canvas;
    public Camera cam;

    private void Awake()
    {
        Vector3 scale = canvas.transform.localScale;
        Application.targetFrameRate = 300;
        // Applies the inverse of the canvas scale on x and y; e.g. a canvas scale of 0.5 gives a
        // camera scale of 2.
        cam.transform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1);
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(ShowReward());
    }
    IEnumerator ShowReward()
    {
        // Real-time waits keep running even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.5f);

        for (int i = 0; i < starterPacks.Length; i++)
        {
            // Positions must be set before any pack can be tapped, since MoveToInfoPos moves to
            // whatever infoPos holds.
            starterPacks[i].SetInfoPos(tranformPackInfo.position);
        }
        panelText.SetActive(true);
        for (int i = 0; i < starterPacks.Length; i++)
        {
            starterPacks[i].gameObject.SetActive(true);
        }
        yield return new WaitForSecondsRealtime(0.5f);
        buttonSelect.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void ShowAllPack()
    {
        for (int i = 0; i < starterPacks.Length; i++)
        {
            starterPacks[i].gameObject.SetActive(true);
            starterPacks[i].MoveToStartPos();
        }
        textTitle.SetActive(true);
        buttonSelect.gameObject.SetActive(true);
        panelText.SetActive(true);
    }
    public void HideOtherPack(PanelStarterPack panel)
    {
        for (int i = 0; i < starterPacks.Length; i++)
        {
            if (starterPacks[i] != panel)
            {
                starterPacks[i].gameObject.SetActive(false);
            }
        }
        textTitle.SetActive(false);
        buttonSelect.gameObject.SetActive(false);
        panelText.SetActive(false);
    }
    public void SelectPack()
    {
        for (int i = 0; i < starterPacks.Length; i++)
        {
            // Each pack's SetPackData runs the info panel's select action, which saves that pack's
            // hero and cards and starts loading the lobby; this happens for every pack in the
            // array.
            starterPacks[i].SetPackData();
        }
        DataManager.CompleteTut(0);
    }
}
