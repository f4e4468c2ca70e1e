/*
 * Handles first-time naming and sends the new player straight into the tutorial match. A valid
 * name is saved locally and pushed to PlayFab. After a one-second wait the panel hides, and
 * LoadTut fixes hero 5 with weapon 5 and skill 1, copies the tutorial game mode into the PvP
 * config and loads the map. SetupOnlineData turns the selected character into the local player's
 * Photon properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelNamePlayer : MonoBehaviour
{
    public InputField inputFieldName;
    public Button buttonName;
    void Start()
    {
        buttonName.onClick.AddListener(SetPlayerName);
    }
    private void OnEnable()
    {
    }
    private void SetPlayerName()
    {
        string name = inputFieldName.text.Trim();

        // The trimmed length is checked, so "  ab  " is rejected as two characters.
        if (name.Length < 3)
        {
            ConfirmBox.Init(false).AddOkMessage("Not Valid Name");
        }
        else
        {
            GameContext.Waiting.ShowWaiting("Initializing data");
            DataManager.PlayerName = name;
            DataManager.SetPlayerName();
            SingletonClass<PlayfabController>.Instance.UpdateUserTitleDisplayName(DataManager.PlayerName);
            GameContext.isNewUser = true;
            StartCoroutine(DoLoadTut());
        }
    }
    IEnumerator DoLoadTut()
    {
        yield return Yielders.Get(1f);
        gameObject.SetActive(false);
        LoadTut();
    }
    public void LoadTut() {
        // The hero must be selected and its data stored before SetupOnlineData, which reads both
        // back from DataManager.
        DataManager.SetHeroSelected(5);
        CharacterData chardata = new CharacterData();
        chardata.heroSkin = 0;
        chardata.weapon = GameDB.Instance.weaponStatManager.GetWeaponByID(5);
        chardata.skills = new SkillStat[1];
        chardata.skills[0] = GameDB.Instance.skillStatManager.GetSkillByID(1);
        DataManager.SetCharacterData(5, chardata);
        int modeid = -1;
        // GetGameModeByEnum reports the mode's id through modeid, which is kept as the last played
        // mode.
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.TUT, out modeid));
        PvPGameConfig.PvP_Last_Mode = modeid;
        SetupOnlineData();
        GameContext.LoadLevelAsyn("PvP_Map1", true, true);
    }
    public void SetupOnlineData()
    {
        // This is called before the fields below are filled, so whatever it resets cannot
        // overwrite them.
        PvPGameConfig.ResetAllData();
        PvPGameConfig.PlayerProperties_Me.infor.PlayerName = DataManager.PlayerName;
        PvPGameConfig.PlayerProperties_Me.infor.DisplayName = DataManager.PlayerName;
        PvPGameConfig.PlayerProperties_Me.infor.OnlineID = PhotonNetwork.player.ID;
        int idSelectedChar = DataManager.GetHeroSelected();
        PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter = idSelectedChar;
        PvPGameConfig.PlayerProperties_Me.infor.LevelCharacter = 1;
        // Level, grade and trophies are fixed values here, not read from saved progress.
        PvPGameConfig.PlayerProperties_Me.infor.GradeCharacter = 3;
        PvPGameConfig.PlayerProperties_Me.infor.UserTrophy = 0;
        CharacterData character = DataManager.GetCurrentCharacterData();
        PvPGameConfig.PlayerProperties_Me.infor.idSkin = character.heroSkin;
        Debug.Log("skin id " + character.heroSkin);
        List<int> listIDSkill = new List<int>();
        List<int> listLevelSkill = new List<int>();
        // Empty skill slots are skipped and each kept skill gets level 1, so the two lists stay
        // aligned: slots [A, null, B] give idSkills [A.ID, B.ID] and levelSkills [1, 1].
        for (int i = 0; i < character.skills.Length; i++)
        {
            if(character.skills[i] != null) {
                listIDSkill.Add(character.skills[i].ID);
                listLevelSkill.Add(1);
            }
        }
        PvPGameConfig.PlayerProperties_Me.infor.idSkills = listIDSkill.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.levelSkills = listLevelSkill.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.UserLevel = DataManager.GetUserLevel();
        List<int> listIDPassive = new List<int>();
        List<int> listLevelPassive = new List<int>();
        // Passives follow the same rule; unlike skills, the weapon's level comes from DataManager.
        for (int i = 0; i < character.passives.Length; i++)
        {
            if(character.passives[i] != null) {
                listIDPassive.Add(character.passives[i].ID);
                listLevelPassive.Add(1);
            }
        }
        PvPGameConfig.PlayerProperties_Me.infor.idPassives = listIDPassive.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.levelPassives = listLevelPassive.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.idWeapon = character.weapon.ID;
        PvPGameConfig.PlayerProperties_Me.infor.levelWeapon = DataManager.GetWeaponLevel(character.weapon.ID);

        PvPGameConfig.PlayerProperties_Me.status = PlayerOnlineStatus.ReadyToPlay;
        // The status is set before publishing, so the Photon player is announced as ready in the
        // same properties update.
        PvPGameConfig.SetPlayerProperties(PhotonNetwork.player, PvPGameConfig.PlayerProperties_Me);
    }
}
