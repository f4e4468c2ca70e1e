/*
 * Drives the lobby screen: it shows the selected hero's level, EXP bar and stars when enabled,
 * starts a Photon matchmaking search from one of the play buttons, and plays a coin reward
 * animation after a match. A play button copies a game mode into
 * PvPGameConfig.PvP_current_gameMode, asks PhotonLobbyEzController to connect, and arms the search
 * timers. Update then counts the elapsed time, updates an invented player count, runs one
 * re-search, and at the timeout either starts the match or cancels. The controller's callbacks
 * chain connection into matching, and a successful match tweens the counts up to the mode's
 * maximum. Cancel and success both zero online_Time_endSearch, which is what halts Update's search
 * logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class LB_PanelLobbyController : MonoBehaviour
{
    [SerializeField]
    Transform heroModelPos;
    [SerializeField]
    Button buttonHero;
    [SerializeField]
    Text textLevel;
    [SerializeField]
    Image imageLevelProcess;
    [SerializeField]
    Text textName;
    [SerializeField]
    GameObject[] stars;
    [SerializeField]
    GameObject panelUpgrade;
    [SerializeField]
    Text textEXPProcess;
    [SerializeField]
    PanelMenuController panelMenuController;
    [SerializeField]
    HE_PanelHeroEquipment panelEquipment;
    HE_HeroModel currentHeroModel;
    [SerializeField]
    GameObject panelLoading;
    [Header("Button")]
    [SerializeField]
    Button buttonPlay;
    [SerializeField]
    Button buttonPlay_solo,buttonPlay_solo_noPlayer;
    [SerializeField]
    Button buttonCancel;
    [SerializeField]
    Text textConnectStatus;
    [SerializeField]
    Text textConnectEstimateTime;
    /// <summary>
    /// Shows the invented count _numPlayer_found_fake, not the room's real player count.
    /// </summary>
    [SerializeField]
    private Text text_FakeText;

    /// <summary>
    /// Passed to PhotonLobbyEzController.Init in Awake; when it is not assigned, this object's own
    /// PhotonView is used.
    /// </summary>
    [SerializeField]
    PhotonView photonView;

    /// <summary>
    /// Search timers in seconds. The backing field holds the elapsed time, online_Time_newSearch is
    /// the one-time re-search moment, online_Time_endSearch is the give-up moment, and
    /// Online_Matching_TimeOut is the configured limit used for the remaining time;
    /// online_Time_endSearch at zero means no search is running.
    /// </summary>
    private float _online_timeCount_Set,online_Time_newSearch,online_Time_endSearch,Online_Matching_TimeOut;
    private float _online_timeCount
    {
        get
        {
            return _online_timeCount_Set;
        }
        set
        {
            _online_timeCount_Set = value;
            // Resetting the elapsed time to zero also resets the invented count to 1, so each new
            // search starts its display from one player.
            if(value == 0)
            {
                _numPlayer_found_fake = 1;
            }
        }
    }

    /// <summary>
    /// _numPlayer_found holds the room's real player count, and _numPlayer_found_fake holds the
    /// invented count shown to the player.
    /// </summary>
    private int _numPlayer_found = 1,_numPlayer_found_fake = 1;
    /// <summary>
    /// _timeLeft is the remaining search time, which the success tween also reads; _temp
    /// accumulates all frame time and drives the dot animation.
    /// </summary>
    private float _timeLeft,_temp;

    /// <summary>
    /// Seconds until the next change of the invented count, counted down through
    /// MzU.ManualCountdown.
    /// </summary>
    private float _temp_UpdateFakePlayerNumber = MzU.StopValue;
    /// <summary>
    /// useFakeNum turns true on a successful match; from then on both counts are frozen for Update
    /// so the success tweens own them.
    /// </summary>
    private bool _runFakePlayerShow,useFakeNum;
    /// <summary>
    /// Wires every button and hands this panel's methods to the PhotonLobbyEzController singleton,
    /// so connection, room join and matching success all come back here.
    /// </summary>
    private void Awake()
    {
        if (photonView == null)
        {
            photonView = GetComponent<PhotonView>();
        }
        buttonHero.onClick.AddListener(OnClickHero);
        buttonPlay.onClick.AddListener(OnClickPlay);
        buttonPlay_solo.onClick.AddListener(OnClickPlaySolo);
        buttonPlay_solo_noPlayer.onClick.AddListener(OnClickPlaySolo_noPlayer);
        buttonCancel.onClick.AddListener(OnClickCancel);
        panelLoading.SetActive(false);

        PhotonLobbyEzController.Instance.Init(photonView);
        PhotonLobbyEzController.Instance.CallBack_OnConnectedToMaster = CallBack_OnConnectedToMaster;
        PhotonLobbyEzController.Instance.CallBack_OnJoinedRoom = CallBack_OnJoinRoom;

        PhotonLobbyEzController.Instance.CallBack_OnPhotonSuccessMatching = CallBack_OnSuccessMatching;

        textConnectEstimateTime.gameObject.SetActive(false);

        // generage time temper
        _temp_UpdateFakePlayerNumber = UnityEngine.Random.Range(1,3);
    }

    /// <summary>
    /// Called every search frame from Update. Each time the countdown reports Stop, it re-arms the
    /// countdown with a whole number of 1 to 3 seconds and nudges the invented count.
    /// </summary>
    private void UpdateFakePlayerNumber()
    {
        if (useFakeNum) return;
        _runFakePlayerShow = true;

        if(MzU.ManualCountdown(ref _temp_UpdateFakePlayerNumber) == MzU.StatusAuto.Stop)
        {
            int temp = _numPlayer_found_fake;
            _temp_UpdateFakePlayerNumber = UnityEngine.Random.Range(1, 4);
            if (PhotonNetwork.room != null)
            {
                int onlineCount =PhotonNetwork.room.PlayerCount;

                // When the room is already full, the method returns without storing anything, so
                // the invented count stays as it was for this round.
                if (onlineCount == PvPGameConfig.PvP_current_gameMode.MaxPlayer)
                {
                    temp = onlineCount; return;
                }
                else if(temp < onlineCount)
                {
                    temp = onlineCount;
                }
            }
            // Two independent rolls decide the change: 1 in 4 drops the count by one; otherwise 1
            // in 4 raises it by two (3/16 overall); otherwise it rises by one (9/16).
            if(UnityEngine.Random.Range(0, 4) == 1)
            {
                temp -= 1;
            }
            else if(UnityEngine.Random.Range(0, 4) == 1)
            {
                temp += 2;
            }
            else
            {
                temp += 1;
            }

            // The result is clamped to 1..MaxPlayer-1, so a full room appears only through the
            // success tween. With MaxPlayer 10, a count of 8 raised by 2 gives 10 and is clamped
            // to 9; a count of 1 dropped by 1 gives 0 and is raised back to 1.
            if (temp > PvPGameConfig.PvP_current_gameMode.MaxPlayer - 1)
            {
                temp = PvPGameConfig.PvP_current_gameMode.MaxPlayer - 1;
            }
            if(temp <= 0)
            {
                temp =1;
            }
            _numPlayer_found_fake = temp;
        }
    }

    /// <summary>
    /// _temp grows every frame, searching or not. All other work runs only while
    /// online_Time_endSearch is above zero, which the play buttons set and OnClickCancel and
    /// CallBack_OnSuccessMatching clear.
    /// </summary>
    void Update()
    {
        _temp += Time.deltaTime;
        if (online_Time_endSearch>0)
        {
           
            // While the controller is joining a match, the elapsed time is frozen so the timeout
            // cannot fire mid-join, and the waiting overlay is shown instead.
            if (!PhotonLobbyEzController.Instance.isJoiningMatch)
            {
                _online_timeCount += Time.deltaTime;
            }
            else
            {
                GameContext.Waiting.ShowWaiting(string.Empty);
            }

            if(online_Time_endSearch > 0)
            {
                // Once past the timeout, the search ends this frame: the match starts if the
                // controller allows it, otherwise the search is cancelled exactly as the Cancel
                // button would.
                if(_online_timeCount > online_Time_endSearch)
                {
                    if (PhotonLobbyEzController.Instance.CanStartMatch)
                    {
                        Debug.LogError("  PhotonLobbyEzController.Instance.StartMatch();");
                        PhotonLobbyEzController.Instance.StartMatch();
                        return;
                    }
                    else
                    {
                        Debug.LogError("Cancel");
                        OnClickCancel();
                        return;
                    }
                }
                else
                {
                    UpdateFakePlayerNumber();
                    // Remaining time is split into minutes and seconds. With a 95 s limit and 20.5
                    // s elapsed, 74.5 s are left, giving 01:14.
                    _timeLeft = Online_Matching_TimeOut - _online_timeCount;
                    string text = string.Format("Estimated time: {0}:{1}",((int)(_timeLeft/60)).ToString("00"),((int)(_timeLeft%60)).ToString("00"));

                    // The real count is read from the room only until a successful match; after
                    // that the success tween drives it.
                    if (!useFakeNum)
                    {
                        if (PhotonNetwork.room != null)
                        {
                            _numPlayer_found = PhotonNetwork.room.PlayerCount;
                        }
                    }

                   
                    // The player-count line is used when a room exists or the mode forbids other
                    // players. Otherwise "Try to connect" gets 1 to 3 dots from _temp; for
                    // example, _temp 4.5 gives 4.5 % 3 = 1.5, index 1, two dots.
                    if (PhotonNetwork.room != null || !PvPGameConfig.PvP_current_gameMode.AllowPlayer)
                    {
                        text += "\n "+ string.Format("Players found {0}/{1}", _numPlayer_found, PvPGameConfig.PvP_current_gameMode.MaxPlayer);
                    }
                    else if (PvPGameConfig.PvP_current_gameMode.AllowPlayer)
                    {
                        text += "\n Try to connect";
                        for(int i = 0; i<= (int)(_temp%3);i++)
                        {
                            text += ".";
                        }
                    }
                    if (PhotonNetwork.isMasterClient)
                    {
                        text +="\n== Is MAsTER ==";
                    }

                    text_FakeText.text = string.Format("Players found {0}/{1}", _numPlayer_found_fake, PvPGameConfig.PvP_current_gameMode.MaxPlayer);
                }
            }
            // One-time re-search: zeroing online_Time_newSearch keeps this from firing again. Only
            // a room holding this player alone is disabled and left; a room with others is kept.
            if (online_Time_newSearch> 0 && _online_timeCount > online_Time_newSearch && !PhotonLobbyEzController.Instance.CanStartMatch)
            {
                Debug.Log("<color=red>Start new search</color>");
                online_Time_newSearch = 0;
                if (PhotonNetwork.room != null)
                {
                    if (PhotonNetwork.room.PlayerCount <= 1)
                    {
                        PhotonLobbyEzController.Instance.DisableRoom();
                        PhotonNetwork.LeaveRoom();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the hero summary from DataManager and GameDB on every activation, then resets the
    /// play controls. If a reward from the last match is pending, it starts the coin animation.
    /// </summary>
    void OnEnable()
    {
        int heroSelected = DataManager.GetHeroSelected();
        Hero currentHero = GameDB.Instance.heroStatManager.GetHeroByID(heroSelected);
        CharacterData currentHeroData = DataManager.GetCharacterData(heroSelected);
        GameContext.currentHero = currentHero;
        panelEquipment.SetupHeroData(currentHero, currentHeroData);


        int level = DataManager.GetHeroLevel(heroSelected);
        int gradeHero = DataManager.GetHeroGrade(heroSelected);
        int currentEXP = DataManager.GetHeroEXP(heroSelected);



        UpStarHero upHeroLevel;
        int maxEXP;
        // EXP target: below level 7 it is the next level's requirement in the same grade. At level
        // 7 and above it is level 1 of the next grade, so grade 2 level 7 reads GetData(3, 1).
        // From grade 5 upward a fixed 1000 is used.
        if (level < 7)
        {
            upHeroLevel = GameDB.Instance.upStarManager.GetData(gradeHero, level + 1);
            maxEXP = upHeroLevel.ExpRequired;
        }
        else
        {
            if (gradeHero < 5)
            {
                upHeroLevel = GameDB.Instance.upStarManager.GetData(gradeHero + 1, 1);
                maxEXP = upHeroLevel.ExpRequired;
            }
            else
            {
                maxEXP = 1000;
            }
            
        }

        textLevel.text = level + string.Empty;
        textEXPProcess.text = currentEXP + "/" + maxEXP;
        imageLevelProcess.color = GameConfigurations.Instance.colorHeroEXPNormal;
        textName.text = currentHero.HeroName;
        // Star i is shown when i is below the grade, so grade 3 shows the first three stars.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < gradeHero);
        }

        panelUpgrade.SetActive(false);
        // The bar changes only at exactly level 7. There, full EXP below grade 5 shows the upgrade
        // label and panel, and full EXP at grade 5 or more shows the max label.
        if (level == 7)
        {
            if (gradeHero < 5)
            {
                if (currentEXP >= maxEXP)
                {
                    textEXPProcess.text = GameString.UPGRADE;
                    imageLevelProcess.color = GameConfigurations.Instance.colorCardUpgrade;
                    panelUpgrade.SetActive(true);
                }
            }
            else
            {
                if (currentEXP >= maxEXP)
                {
                    textEXPProcess.text = GameString.MAX;
                    imageLevelProcess.color = GameConfigurations.Instance.colorHeroEXPMax;
                }
            }
        }

        // Fill ratio of the bar; for example, 300 of 600 EXP gives 0.5.
        imageLevelProcess.fillAmount = (float)currentEXP / (float)maxEXP;
        buttonPlay.gameObject.SetActive(true);
        buttonCancel.gameObject.SetActive(false);
        panelLoading.SetActive(false);
        textConnectStatus.text = null;
        textConnectStatus.gameObject.SetActive(false);
        // coinLastTime holds the gold earned in the last match. The effect starts from the button
        // of the mode played, or from the world origin for any other mode.
        if (GameContext.coinLastTime > 0)
        {
            Vector3 pos = Vector3.zero;
            if (GameContext.lastMode == PvPManager.PvPGameMode.PLAY)
            {
                pos = buttonPlay.transform.position;
            }
            else if (GameContext.lastMode == PvPManager.PvPGameMode.PLAY_SOLO)
            {
                pos = buttonPlay_solo.transform.position;
            }
            PanelCoin panelCoin = FindObjectOfType<PanelCoin>();
            Transform coin = panelCoin.imageCoin;
            int coinCount = DataManager.GetGold();
            StartCoroutine(IEShowCoin(panelCoin, coinCount, pos, coin.position, GameContext.coinLastTime));
        }
    }
    /// <summary>
    /// First shows the balance without the reward, so 500 gold with a 50 bonus shows 450. After
    /// half a second it spawns the flying coins from the button to the coin icon and raises the
    /// counter, with a delay scaled by the bonus. Zeroing coinLastTime at the end keeps the reward
    /// from replaying on the next enable.
    /// </summary>
    IEnumerator IEShowCoin(PanelCoin panelCoin, int numberCoin, Vector3 pos, Vector3 coinPos,int coinBonus)
    {
        panelCoin.SetCurrentValue(numberCoin - coinBonus);
        yield return new WaitForSeconds(0.5f);
        panelCoin.SetCurrentValue(numberCoin - coinBonus);
        Singleton<SpawnCurrrency>.Instance.Spawn(GameConfigurations.Instance.goldOnButton, pos, coinPos, coinBonus);

        if (GameDelegate.onGoldChangeWithAnim != null)
        {
            GameDelegate.onGoldChangeWithAnim(numberCoin, GameConst.TIME_DELAY_SPAWN * coinBonus, GameConst.TIME_SPAWN + GameConst.TIME_MOVE + GameConst.TIME_DELAYMOVE);
        }
        GameContext.coinLastTime = 0;
    }

    /// <summary>
    /// Starts an online search for the PLAY mode. It copies that mode's rules into the shared
    /// current mode, records the mode index and the last mode for the reward animation, and drops
    /// any pending reward. It then asks the controller to connect; the master-server callback
    /// begins matching from there.
    /// </summary>
    void OnClickPlay()
    {
        if (PhotonNetwork.connected)
        {
            Debug.Log("yolo");
        }
        buttonPlay.gameObject.SetActive(false);
        buttonCancel.gameObject.SetActive(true);
        panelLoading.SetActive(true);

        FirebaseManager.LogEventClickPlayBattle();
        int index_mode = -1;
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.PLAY,out index_mode));
        PvPGameConfig.PvP_Last_Mode = index_mode;
        GameContext.lastMode = PvPManager.PvPGameMode.PLAY;


        GameContext.coinLastTime = 0;

        //Photon connect to match start
        PhotonLobbyEzController.Instance.Action_ConnectPT();

        textConnectStatus.gameObject.SetActive(true);
      
        // Builds the frames MATCHING, MATCHING., MATCHING.. and MATCHING..., cycled over 3 seconds
        // with endless loops until OnClickCancel kills the tween.
        string[] result = new string[4];
        for(int i =0;i< result.Length; i++)
        {
            string text = "MATCHING";
            for (int j = 0; j < i; j++)
                text += ".";
            result[i] = text;

        }

        Tween tween = MzU.TweenUI(textConnectStatus, result, 3);
        tween.SetLoops(-1);

        // random time search new
        _online_timeCount = 0;
        // The timers are armed last because Update reacts as soon as online_Time_endSearch is
        // positive. The integer Random.Range(10, 25) picks a re-search moment of 10 to 24 seconds.
        // A configured timeout of zero or less means Update never runs the search.
        online_Time_newSearch = UnityEngine.Random.Range(10, 25);
        Debug.Log("TIME SEARCH=" + online_Time_newSearch);
        Online_Matching_TimeOut = DataManager.gameGlobaleSetting.Online_Matching_TimeOut;
        online_Time_endSearch =  Online_Matching_TimeOut;
    }
    /// <summary>
    /// Same flow as OnClickPlay, but with the PLAY_SOLO rules and its own analytics event; the
    /// reward animation later starts from the solo button.
    /// </summary>
    void OnClickPlaySolo()
    {
        if (PhotonNetwork.connected)
        {
            Debug.Log("yolo");
        }
        buttonPlay.gameObject.SetActive(false);
        buttonCancel.gameObject.SetActive(true);
        panelLoading.SetActive(true);


        FirebaseManager.LogEventClickPlaySolo();

        int index_mode = -1;
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.PLAY_SOLO, out index_mode));
        Debug.LogError( PvPGameConfig.PvP_current_gameMode.AllowPlayer);
        PvPGameConfig.PvP_Last_Mode = index_mode;
        GameContext.lastMode = PvPManager.PvPGameMode.PLAY_SOLO;


        GameContext.coinLastTime = 0;

        //Photon connect to match start
        PhotonLobbyEzController.Instance.Action_ConnectPT();

        textConnectStatus.gameObject.SetActive(true);

        string[] result = new string[4];
        for (int i = 0; i < result.Length; i++)
        {
            string text = "MATCHING";
            for (int j = 0; j < i; j++)
                text += ".";
            result[i] = text;

        }

        Tween tween = MzU.TweenUI(textConnectStatus, result, 3);
        tween.SetLoops(-1);

        // random time search new
        _online_timeCount = 0;
        online_Time_newSearch = UnityEngine.Random.Range(10, 25);
        Debug.Log("TIME SEARCH=" + online_Time_newSearch);
        Online_Matching_TimeOut = DataManager.gameGlobaleSetting.Online_Matching_TimeOut;
        online_Time_endSearch = Online_Matching_TimeOut;
    }

    /// <summary>
    /// Starts the solo mode without connecting: Editor_StartGame is called instead of
    /// Action_ConnectPT. No Cancel button is offered, and neither the last mode nor the pending
    /// reward is touched.
    /// </summary>
    void OnClickPlaySolo_noPlayer()
    {
        if (PhotonNetwork.connected)
        {
            Debug.Log("yolo");
        }
        buttonPlay.gameObject.SetActive(false);
        buttonCancel.gameObject.SetActive(false);
        panelLoading.SetActive(true);


        int index_mode = -1;
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.PLAY_SOLO, out index_mode));
        // With AllowPlayer off, Update shows the player-count line even when no room exists.
        PvPGameConfig.PvP_current_gameMode.AllowPlayer = false;
        PvPGameConfig.PvP_Last_Mode = index_mode;

        
        PhotonLobbyEzController.Instance.Editor_StartGame();

        textConnectStatus.gameObject.SetActive(true);

        string[] result = new string[4];
        for (int i = 0; i < result.Length; i++)
        {
            string text = "MATCHING";
            for (int j = 0; j < i; j++)
                text += ".";
            result[i] = text;

        }

        Tween tween = MzU.TweenUI(textConnectStatus, result, 3);
        tween.SetLoops(-1);
        // random time search new
        _online_timeCount = 0;
        online_Time_newSearch = UnityEngine.Random.Range(10, 25);
        Debug.Log("TIME SEARCH=" + online_Time_newSearch);
        Online_Matching_TimeOut = DataManager.gameGlobaleSetting.Online_Matching_TimeOut;
        online_Time_endSearch = Online_Matching_TimeOut;
    }
    /// <summary>
    /// Restores the idle controls, tells the controller to cancel matching, stops the MATCHING
    /// tween, and zeroes both search timers so Update stops searching. Update also calls this when
    /// the timeout passes and no match can start.
    /// </summary>
    void OnClickCancel()
    {
        buttonPlay.gameObject.SetActive(true);
        buttonCancel.gameObject.SetActive(false);
        panelLoading.SetActive(false);
        PhotonLobbyEzController.Instance.Action_Matching_Cancel();

        textConnectStatus.DOKill();
        textConnectStatus.text = null;
        textConnectStatus.gameObject.SetActive(false);


        online_Time_newSearch = 0;
        online_Time_endSearch = 0;
        textConnectEstimateTime.gameObject.SetActive(false);
    }


    /// <summary>
    /// Clears every box held by BaseBox.currentBaseBox when the lobby is hidden.
    /// </summary>
    private void OnDisable()
    {
        if (BaseBox.currentBaseBox != null)
        {
            BaseBox.currentBaseBox.ClearAllBox();
        }
    }

    void OnClickHero()
    {
        panelMenuController.OnButtonEquipChange(true);
    }

    #region CallbackPhotonConnect
    // when we have connect
    void CallBack_OnConnectedToMaster()
    {
        // Connecting is only the first step: matching starts here, so every play button that
        // connects leads into matching through this callback.
        Debug.Log("connect to master");
        PhotonLobbyEzController.Instance.Action_Matching_Start();
    }
    // when we join a room
    void CallBack_OnJoinRoom()
    {
       
        // Only logs the room's player count and the mode name.
        if(PhotonNetwork.room!= null)
        {
            Debug.Log("join Room "+ PhotonNetwork.room.PlayerCount+ "_mode= "+ PvPGameConfig.PvP_current_gameMode.GameModeName);
        }
    }
    /// <summary>
    /// Setting useFakeNum first freezes both counters for Update. Both are then tweened as integers
    /// up to MaxPlayer over 2 seconds, so a shown 6/10 counts up to 10/10. Zeroing the timers stops
    /// Update, so neither the timeout cancel nor the re-search can run after a match is found.
    /// </summary>
    void CallBack_OnSuccessMatching()
    {
        Debug.LogError("<color=red>=======SUCCESS MATCHING=========</color>");


        useFakeNum = true;
        int tempforDoTween = _numPlayer_found;
        DOTween.To(() => { return tempforDoTween; },(x)=>
                {
                    tempforDoTween = x;
                    _numPlayer_found = x;


                    // This tween rewrites the estimated-time text from the last _timeLeft, which
                    // no longer changes once the timers are zero.
                    string text = string.Format("Estimated time: {0}:{1}", ((int)(_timeLeft / 60)).ToString("00"), ((int)(_timeLeft % 60)).ToString("00"));

                    if (useFakeNum)
                    {
                        textConnectEstimateTime.text = text;
                    }
                },
                PvPGameConfig.PvP_current_gameMode.MaxPlayer,2).OnComplete(()=>
                {

                });

        int tempforDoTween2 = _numPlayer_found_fake;
        DOTween.To(() => { return tempforDoTween2; }, (x) =>
        {
            tempforDoTween2 = x;
            _numPlayer_found_fake = x;
            if (useFakeNum)
            {
                text_FakeText.text = string.Format("Players found {0}/{1}", _numPlayer_found_fake, PvPGameConfig.PvP_current_gameMode.MaxPlayer);

            }
        },
               PvPGameConfig.PvP_current_gameMode.MaxPlayer, 2).OnComplete(() =>
               {

               });

        online_Time_newSearch = 0;
        online_Time_endSearch = 0;
    }
    #endregion
    /// <summary>
    /// Skips matchmaking: it loads the TRAINING rules, prepares the controller's data and loads the
    /// PvP_Map1 scene directly.
    /// </summary>
    public void Test_SoloTest()
    {
        int index_mode = -1;

        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.TRAINING, out index_mode));
        PvPGameConfig.PvP_Last_Mode = index_mode;
        PhotonLobbyEzController.Instance.SetupData();
        GameContext.LoadLevelAsyn("PvP_Map1",true,true);
    }

    /// <summary>
    /// Overwrites hero 5's saved character data and selects that hero, with skin 0, weapon 5 and
    /// skill 1 in the first of two slots (the second stays null). It then loads the TUT mode in
    /// PvP_Map1.
    /// </summary>
    public void Test_Tut()
    {

        DataManager.SetHeroSelected(5);

        CharacterData characterData = new CharacterData();
        characterData.heroSkin = 0;
        characterData.weapon = GameDB.Instance.weaponStatManager.GetWeaponByID(5);
        characterData.skills = new SkillStat[2];
        characterData.skills[0] = GameDB.Instance.skillStatManager.GetSkillByID(1);
        DataManager.SetCharacterData(5,characterData);


        int index_mode = -1;
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.TUT, out index_mode));
        PvPGameConfig.PvP_Last_Mode = index_mode;

        PhotonLobbyEzController.Instance.SetupData();
        GameContext.LoadLevelAsyn("PvP_Map1", true, true);
    }
}
