/*
 * Fills one player's row in the battle intro and outro. Show stores the character and fills the
 * name, level, trophies, hero head icon and star sprites from its online player data, and marks
 * the local player with a stroke object and a yellow name. ShowScore later reads that stored
 * character's score from the game rule controller and shows the score panel and MVP mark, which
 * Awake hides until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelBattlePlayerInfor : MonoBehaviour
{
    [SerializeField]
    private Image Image_avatar;
    [SerializeField]
    private Image[] Image_Stars;
    [SerializeField]
    private Text Text_HeroLevel;
    [SerializeField]
    private Text Text_HeroName;
    [SerializeField]
    private Text Text_HeroTrophy;
    [SerializeField]
    private GameObject object_stroke;
    [SerializeField]
    private Text Text_killedScore;
    [SerializeField]
    private Text Text_RuneScore;
    [SerializeField]
    private Text Text_dieScore;
    [SerializeField]
    private GameObject object_mvp;
    [SerializeField]
    private GameObject object_scorePanel;
    /// <summary>
    /// Set by Show. ShowScore returns early while it is still null, so Show must run first.
    /// </summary>
    private CharacterMainController character;

    public Color Color_name;

    private void Awake()
    {
        this.object_mvp.SetActive(false);
        this.object_scorePanel.SetActive(false);
    }

    public void Show(CharacterMainController character)
    {
        this.character = character;
        // The configured colour is applied first so that a reused row loses an earlier yellow
        // highlight. Only the local-player branch below overrides it.
        this.Text_HeroName.color = this.Color_name;
        // The stroke and highlight are touched only when both the stroke object and the local
        // player exist. Otherwise the stroke keeps whatever state it had.
        if (this.object_stroke != null && PvPManager.MyPlayer != null)
        {
            if (character == PvPManager.MyPlayer)
            {
                this.object_stroke.SetActive(true);
                this.Text_HeroName.color = Color.yellow;
            }
            else
            {
                this.object_stroke.SetActive(false);
            }
        }
        Hero heroByID = GameDB.Instance.heroStatManager.GetHeroByID(character.OnlineController.playerData.PlayerInfor.SelectCharacter);
        int gradeCharacter = character.OnlineController.playerData.PlayerInfor.GradeCharacter;
        int heroLevel = DataManager.GetHeroLevel(heroByID.ID);
        int heroEXP = DataManager.GetHeroEXP(heroByID.ID);
        string displayName = character.OnlineController.playerData.PlayerInfor.DisplayName;
        if (this.Text_HeroName != null)
        {
            this.Text_HeroName.text = displayName;
        }
        if (this.Text_HeroLevel != null)
        {
            this.Text_HeroLevel.text = character.OnlineController.playerData.PlayerInfor.LevelCharacter.ToString();
        }
        if (this.Text_HeroTrophy != null)
        {
            this.Text_HeroTrophy.text = character.OnlineController.playerData.PlayerInfor.UserTrophy.ToString();
        }
        if (this.Image_avatar != null)
        {
            this.Image_avatar.sprite = heroByID.headIcon;
        }
        if (this.Image_Stars != null)
        {
            // Stars below the grade are enabled and the rest disabled. With grade 2 and five
            // stars, indexes 0 and 1 get starEnable and 2 to 4 get starDisable. A grade of zero or
            // less disables them all.
            for (int i = 0; i < this.Image_Stars.Length; i++)
            {
                if (i < gradeCharacter)
                {
                    this.Image_Stars[i].sprite = GameConfigurations.Instance.starEnable;
                }
                else
                {
                    this.Image_Stars[i].sprite = GameConfigurations.Instance.starDisable;
                }
            }
        }
    }

    public void ShowScore()
    {
        if (this.character == null)
        {
            return;
        }
        this.object_scorePanel.SetActive(true);
        GameScore playerScore = PvPManager.Instance.GameRuleController.GetPlayerScore(this.character);
        this.object_mvp.SetActive(playerScore.isMVP);
        this.Text_killedScore.text = playerScore.totalKillScore.ToString();
        this.Text_RuneScore.text = playerScore.totalRuneScore.ToString();
        this.Text_dieScore.text = playerScore.totalDieScore.ToString();
    }
}
