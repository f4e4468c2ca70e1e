/*
 * Shows one player's portrait slot during a match. SetInfo binds the slot to a
 * CharacterMainController, fills in the avatar, name and skill icons, and subscribes to that
 * player's death and ability events. On death a respawn panel appears, and Update counts it down
 * each frame until the player's object is active again. Ability events toggle a ready icon, and
 * clicking the button toggles the skill panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAvatar : MonoBehaviour
{
    [SerializeField]
    Image heroAvatar;

    [SerializeField]
    GameObject iconAbility;

    [SerializeField]
    GameObject panelRespawn;

    [SerializeField]
    Text textTimeRespawn;

    [SerializeField]
    GameObject panelSkill;

    [SerializeField]
    Image[] imageSkill;

    [SerializeField]
    Text textName;

    [SerializeField]
    GameObject panelEmotion;

    [SerializeField]
    Animator animatorEmotion;

    Button button;

    /// <summary>
    /// Seconds left on the respawn countdown, set from the game mode's respawn time on death and
    /// shown truncated, so 4.7 displays as 4.
    /// </summary>
    float timeRespawn;
    bool isPlayerDie;

    public CharacterMainController mainPlayer;

    private void Awake()
    {
        button = GetComponent<Button>();

        button.onClick.AddListener(ShowSkill);
    }

    void ShowSkill()
    {
        panelSkill.SetActive(!panelSkill.activeInHierarchy);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlayerDie)
        {
            if (timeRespawn > 0)
            {
                timeRespawn -= Time.deltaTime;
                textTimeRespawn.text = (int)timeRespawn + string.Empty;
            }
            else
            {
                textTimeRespawn.text = string.Empty;
            }

            // The panel closes only once the player's object is active again, not when the
            // countdown reaches zero; until then the label stays empty.
            if (mainPlayer.gameObject.activeInHierarchy)
            {
                isPlayerDie = false;
                panelRespawn.SetActive(false);
            }
        }
    }

    public void SetInfo(string name, CharacterMainController player, Hero hero, SkillStat[] skills)
    {
        mainPlayer = player;
        // Stores this slot on the player as well, so the two reference each other.
        mainPlayer.buttonAvatar = this;

        this.heroAvatar.sprite = hero.avatar;
        // imageSkill needs at least as many entries as skills; a null skill hides its icon rather
        // than showing an empty image.
        for (int i = 0; i < skills.Length; i++)
        {
            imageSkill[i].gameObject.SetActive(skills[i] != null);
            if (skills[i] != null)
                imageSkill[i].sprite = skills[i].icon;
        }

        this.textName.text = name;

        player.HealthController.OnPlayerDie += OnPlayerDie;
        player.AbilityController.OnAbilityAvailable += OnAbilityAvailable;
        player.AbilityController.OnAbilityReset += OnAbilityReset;
    }

    void OnPlayerDie()
    {
        panelRespawn.SetActive(true);
        timeRespawn = PvPManager.Instance.gameModeData.RespawnTime;
        isPlayerDie = true;
    }

    void OnAbilityReset()
    {
        iconAbility.SetActive(false);
    }

    void OnAbilityAvailable()
    {
        iconAbility.SetActive(true);
    }

    public void ShowEmotion(int id)
    {
        panelEmotion.SetActive(true);
        animatorEmotion.runtimeAnimatorController = GameConfigurations.Instance.animEmotion[id];
    }
}
