/*
 * A slot button for one of the hero's passive positions, identified by index. A normal click opens
 * the passive tab on HE_PanelHeroEquipment with the slot's passive. After SetTargetToChange
 * supplies a passive waiting to be placed, the slot wobbles, and a click hands the index and that
 * passive to HE_PanelCharacterData instead. SetPassiveLocked blocks the slot and makes
 * SetPassiveData ignore later data.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonSelectPassive : MonoBehaviour
{
    [Header ("GUI")]
    [SerializeField] private Button buttonPassive;
    [SerializeField] private Image iconPassive;
    [SerializeField] private GameObject iconAdd;
    [SerializeField] private GameObject iconLock;
    [SerializeField] private GameObject panelLevelPassive;
    [SerializeField] private Text textPassiveLevel;
    [SerializeField] private Sprite spriteFrameDefault;
    [SerializeField] private Sprite[] spriteFrameRarity;

    [Header("Data")]
    [SerializeField] private HE_PanelHeroEquipment panelHeroEquipment;
    [SerializeField] private HE_PanelCharacterData panelCharacterData;

    [SerializeField] private int index;

    private bool isLock;

    public Passive _passive;

    private int _level;

    public Passive _passiveToChange;

    void Awake()
    {
        buttonPassive.onClick.AddListener(OnClickButton);
    }

    private void OnClickButton()
    {
        Debug.Log("Click Button Skill");

        // A null _passiveToChange means no swap is pending; _passive may itself be null for an
        // empty slot and is passed on as is.
        if (_passiveToChange == null)
        {
            panelHeroEquipment.ChangeToPassiveTab(_passive);
        }
        else
        {
            // The click zeroes the rotation but leaves _passiveToChange set, so Update keeps
            // wobbling until SetTargetToChange(null) or an empty SetPassiveData clears it.
            panelCharacterData.ChangePassive(index, _passiveToChange);

            transform.localEulerAngles = Vector3.zero;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Same wobble as the passive list: 40 degrees per second for 0.2 s each way, between 0 and
        // about 8 degrees.
        if(_passiveToChange != null)
        {
            if (_timeOut > 0)
            {
                _timeOut -= Time.deltaTime;

                transform.localEulerAngles += new Vector3(0, 0, _speedRotate * Time.deltaTime * _direction);
            }
            else
            {
                _direction = -_direction;

                _timeOut = _timeOutAnimSelect;
            }
        }
    }

    public void SetPassiveLocked(bool isLocked)
    {
        buttonPassive.interactable = !isLocked;
        iconPassive.gameObject.SetActive(!isLocked);
        iconLock.gameObject.SetActive(isLocked);
        panelLevelPassive.gameObject.SetActive(!isLocked);

        // SetPassiveData checks isLock, so a locked slot keeps its lock art until
        // SetPassiveLocked(false) is called.
        this.isLock = isLocked;

        if (isLocked)
        {
            buttonPassive.image.sprite = spriteFrameDefault;
        }
    }

    public void SetPassiveData(Passive passive, int level)
    {
        if (isLock)
        {
            return;
        }

        transform.localEulerAngles = Vector3.zero;

        // An empty slot shows the add icon only while the lock icon is not active in the
        // hierarchy.
        iconAdd.gameObject.SetActive(passive == null && !iconLock.activeInHierarchy);
        iconPassive.gameObject.SetActive(passive != null);

        if (passive == null)
        {
            _passive = null;

            buttonPassive.image.sprite = spriteFrameDefault;

            panelLevelPassive.SetActive(false);

            // Clearing the pending passive on an empty slot stops its wobble; a filled slot keeps
            // any pending one.
            _passiveToChange = null;
        }
        else
        {
            _passive = passive;
            _level = level;

            textPassiveLevel.text = level + "";

            iconPassive.sprite = passive.iconOnButton;

            // spriteFrameRarity needs an entry for every rarity value it receives.
            buttonPassive.image.sprite = spriteFrameRarity[(int)passive.Rarity];

            panelLevelPassive.SetActive(true);
        }
    }

    public void ApplyPassive(Passive passive, int level)
    {
        SetPassiveData(passive, level);
    }

    public void ResetData()
    {
        panelLevelPassive.SetActive(false);
    }

    public void SetTargetToChange(Passive passiveToChange)
    {
        _passiveToChange = passiveToChange;

        _timeOut = _timeOutAnimSelect;
        _direction = 1;

        transform.localEulerAngles = Vector3.zero;
    }

    float _timeOutAnimSelect = 0.2f;

    float _timeOut;
    float _speedRotate = 40;
    float _direction = 1;
}
