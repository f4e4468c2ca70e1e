/*
 * One selectable starter pack card. A tap hides the other packs, moves this card to the shared
 * info position, and fills and opens the info panel once the move finishes. Awake captures the
 * start position so that MoveToStartPos can bring the card back when the controller shows all
 * packs again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelStarterPack : MonoBehaviour
{
    [SerializeField] private Vector3 startPos;
    [SerializeField] private Vector3 infoPos;
    [SerializeField] private PanelStarterPackController panelController;
    [SerializeField] private PanelStarterPackInfo panelInfo;

    [SerializeField] private Hero hero;
    [SerializeField]public SkillStat skill;
    [SerializeField]public int numberSkillCard;
    [SerializeField] private WeaponStat weapon;
    [SerializeField] private int numberWeaponCard;
    [SerializeField]public Passive passive;
    [SerializeField]public int numberPassive;

    [SerializeField] private Button buttonPack;
    // Use this for initialization
    private void Awake()
    {
        buttonPack.onClick.AddListener(OnClickPack);
        startPos = transform.position;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SetInfoPos(Vector3 pos)
    {
        infoPos = pos;
    }
    public void MoveToStartPos()
    {
        transform.DOMove(startPos, 0.5f).SetAutoKill(true);
    }
    public void MoveToInfoPos()
    {
        panelController.HideOtherPack(this);
        // Speed-based tween: 500 is units per second, so the travel time depends on the distance,
        // and OnComplete fills the panel only on arrival.
        transform.DOMove(infoPos, 500).SetSpeedBased(true).SetAutoKill(true).onComplete += OnComplete;
    }
    private void OnComplete()
    {
        panelInfo.SetData(hero, weapon, numberWeaponCard, skill, numberSkillCard, passive, numberPassive);
        panelInfo.gameObject.SetActive(true);
    }
    private void OnClickPack()
    {
        MoveToInfoPos();
    }
    /// <summary>
    /// Applies this pack's contents without any animation, by filling the info panel and running
    /// its select action directly.
    /// </summary>
    public void SetPackData()
    {
        panelInfo.SetData(hero, weapon, numberWeaponCard, skill, numberSkillCard,passive,numberPassive);
        panelInfo.OnClickSelect();
    }
}
