/*
 * Fills fixed ally and enemy avatar slots in the order players arrive, looking up each hero and
 * its skills by ID and passing them to ButtonAvatar.SetInfo. Incoming emotes go to the slot whose
 * player matches the sender's online ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAvatarController : MonoBehaviour
{

    [SerializeField] ButtonAvatar[] allyAvatarButton;
    [SerializeField] ButtonAvatar[] enemyAvatarButton;


    /// <summary>
    /// Next free slot for each team; these only grow, so calls beyond the slot count are ignored.
    /// </summary>
    int indexAlly = 0;
    int indexEnemy = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddAllyAvatar(string name, CharacterMainController player, int idHero, int[] idSkills)
    {
        if (indexAlly < allyAvatarButton.Length)
        {
            allyAvatarButton[indexAlly].gameObject.SetActive(true);
            Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(idHero);

            // An unknown hero ID is logged and the method returns after the slot is already
            // active, without advancing indexAlly, so the next ally reuses this slot.
            if (hero == null)
            {
                Debug.Log("No hero " + idHero);
                return;
            }

            SkillStat[] skills = new SkillStat[idSkills.Length];
            for (int i = 0; i < skills.Length; i++)
            {
                // Skill IDs keep their order; results are not checked here, and ButtonAvatar hides
                // the icon of any null result.
                skills[i] = GameDB.Instance.skillStatManager.GetSkillByID(idSkills[i]);
            }

            allyAvatarButton[indexAlly].SetInfo(name, player, hero, skills);

            indexAlly++;
        }
    }

    /// <summary>
    /// Same steps as AddAllyAvatar, applied to the enemy slots and counter.
    /// </summary>
    public void AddEnemyAvatar(string name, CharacterMainController player, int idHero, int[] idSkills)
    {
        if (indexEnemy < enemyAvatarButton.Length)
        {
            enemyAvatarButton[indexEnemy].gameObject.SetActive(true);
            Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(idHero);

            if (hero == null)
            {
                Debug.Log("No hero " + idHero);
                return;
            }

            SkillStat[] skills = new SkillStat[idSkills.Length];
            for (int i = 0; i < skills.Length; i++)
            {
                skills[i] = GameDB.Instance.skillStatManager.GetSkillByID(idSkills[i]);
            }

            enemyAvatarButton[indexEnemy].SetInfo(name, player, hero, skills);

            indexEnemy++;
        }
    }

    /// <summary>
    /// Searches allies first, then enemies, and shows the emote on the first slot whose player's
    /// OnlineID equals viewID. Slots without a player are skipped, and an unmatched ID changes
    /// nothing.
    /// </summary>
    public void ShowEmotion(int id, int viewID)
    {
        var mainPlayer = default(CharacterMainController);

        for (int i = 0; i < allyAvatarButton.Length; i++)
        {
            mainPlayer = allyAvatarButton[i].mainPlayer;
            if (mainPlayer != null && viewID == mainPlayer.OnlineController.playerData.PlayerInfor.OnlineID)
            {
                allyAvatarButton[i].ShowEmotion(id);
                return;
            }
        }

        for (int i = 0; i < enemyAvatarButton.Length; i++)
        {
            mainPlayer = enemyAvatarButton[i].mainPlayer;
            if (mainPlayer != null && viewID == mainPlayer.OnlineController.playerData.PlayerInfor.OnlineID)
            {
                enemyAvatarButton[i].ShowEmotion(id);
                return;
            }
        }

    }
}
