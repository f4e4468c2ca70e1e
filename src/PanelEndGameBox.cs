/*
 * Runs the end-of-match result popup. Instance creates it once from the popup manager's prefab,
 * shows it and blocks escape until OnDestroy clears that flag. SetStatus animates the trophy
 * change and picks the win, draw or lose title; on a win it shows the next chest and pays gold.
 * UpdateHero animates the hero's EXP bar and any level-up. Both methods write the new trophies,
 * gold, hero level and EXP to DataManager when called, and the tweens only replay the change on
 * screen.
 */
using DG.Tweening;
using FMODUnity;
using Sirenix.OdinInspector;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelEndGameBox : BaseBox
{
    [SerializeField]
    private Button buttonOk;
    [SerializeField]
    private Image ImageTitle;
    [SerializeField]
    private Image ImageCoin;
    [SerializeField]
    private SkeletonGraphic UI_boxSkeleton;
    [SerializeField]
    private Text UI_text_coin;
    [SerializeField]
    private Text UI_text_chest;
    [SerializeField]
    private TMPro.TextMeshProUGUI textCoin;
    [SerializeField]
    private GameObject Panel_reward;
    [SerializeField]
    private GameObject UI_box_OutOfSlot;

    [Header("Hero Panel")]
    [SerializeField]
    private Text Text_heroName;
    [SerializeField]
    private Image Image_heroIcon;
    [SerializeField]
    private Image Image_heroLevelProcess;
    [SerializeField]
    private Text Text_heroLevelProcess;
    [SerializeField]
    private Text Text_heroLevel;
    [SerializeField]
    private Text Text_heroTrophy;
    [SerializeField]
    private Image Image_heroTrophyEffect;

    [SerializeField]
    private PanelHeroLevelUp panelHeroLevelUpPrefab;

    private const string StringFormat_levelProcess = "{0}/{1}";
    private Hero hero;
    private int heroGrade;
    private int heroLevel;

    /// <summary>
    /// Single popup reused by every later Instance call; it is null until the first call.
    /// </summary>
    private static PanelEndGameBox _instance;

    [SerializeField]
    private GameObject victoryEffect;
    [EventRef]
    public string victorySound = string.Empty;
    [EventRef]
    public string loseSound = string.Empty;
    [SerializeField]
    private Text addScoreEffect;

    public static PanelEndGameBox Instance()
    {
        if(_instance == null)
        {
            PopupManager popupManager = PopupManager.Instance;
            _instance = Instantiate(popupManager.panelEndGameBox);
        }
        _instance.gameObject.SetActive(true);
        GameContext.isDisableEscape = true;
        return _instance;
    }
    private void Awake()    
    {
        OnStart();
        // The canvas is bound to the scene object named UICamera, so that object must exist when
        // the popup wakes.
        GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        GetComponent<Canvas>().sortingLayerName = "GUI";
        addScoreEffect.gameObject.SetActive(false);
    }

    public void SetStatus(int score_MyTeam, int score_otherTeam, int trophyEarn)
    {
        float _durationDelay = 0.05f;
        int _diffTrophy = 0;
        int _oldTrophy = DataManager.GetUserTrophy();
        // Flying trophy icons are spawned only for a gain. With 100 old and 103 earned, three
        // icons are preloaded and spawned, each starting 0.05 s after the one before. A negative
        // trophyEarn or a loss spawns none.
        if (trophyEarn >= 0 && trophyEarn > _oldTrophy)
        {
            _diffTrophy = trophyEarn - _oldTrophy;
            SimplePool.Preload(Image_heroTrophyEffect.gameObject, _diffTrophy);
            for (int i = 0; i < _diffTrophy; i++)
            {
                var _thing = SimplePool.Spawn(Image_heroTrophyEffect.gameObject, Image_heroTrophyEffect.transform.position, Quaternion.identity);
                _thing.SetActive(true);
                _thing.transform.SetParent(Image_heroTrophyEffect.transform.parent, false);
                // From() makes each icon fly over one second from a point at x -100 with a random
                // y to the effect's position. The icon then hides itself.
                _thing.transform.DOMove(new Vector3(-100, UnityEngine.Random.Range(-100, 100), 0), 1f).From().SetDelay(i * _durationDelay).OnComplete(() =>
                {
                    _thing.gameObject.SetActive(false);
                });
            }
        }   
        
        buttonOk.onClick.AddListener(OnButtonOKClick);
        Text_heroTrophy.text = _oldTrophy.ToString();
        Debug.LogError("TROPHY:" + _oldTrophy);
        // The counter runs only when trophyEarn differs from the stored value. A negative
        // trophyEarn leaves the stored trophies untouched and just shows them.
        if (trophyEarn >= 0 && trophyEarn != _oldTrophy)
        {
            // For 100 old and 95 earned, _diffTP is -5 and the label reads -5. The tween counts
            // _tempT from 0 to 5, so the text shows 100 down to 95. A gain gets a leading plus.
            int _diffTP = trophyEarn - _oldTrophy;
            int _abs = Mathf.Abs(_diffTP);
            addScoreEffect.text = _diffTP.ToString();
            if(_diffTP > 0) {
                addScoreEffect.text = "+" + addScoreEffect.text;
            }
            int _tempT = 0;
            int _tempN = _oldTrophy;
            // Stored before the tween starts, so the new value is saved even if the animation
            // never completes.
            DataManager.SetUserTrophy(trophyEarn);
            // The count starts after the icon stagger; with three icons it waits 0.15 s. On
            // completion it rereads the stored trophies so the text ends on the saved value, then
            // floats the signed label 50 units up and hides it.
            DOTween.To(() => _tempT, x => {                
                _tempT = x;
                if(_diffTP > 0)
                {
                    _tempN = _oldTrophy + _tempT;
                }
                else
                {
                    _tempN = _oldTrophy - _tempT;
                }
                
                Text_heroTrophy.text = _tempN.ToString();
            }, _abs, 1).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                
                Text_heroTrophy.text = DataManager.GetUserTrophy().ToString();
                addScoreEffect.gameObject.SetActive(true);
                addScoreEffect.rectTransform.DOLocalMoveY(50f,1).SetRelative(true).OnComplete(()=> {
                    addScoreEffect.gameObject.SetActive(false);
                });
                Debug.LogError("TROPHY NEW:" + DataManager.GetUserTrophy());
            }).SetDelay(_durationDelay * _diffTrophy);
        }
        else
        {
            Text_heroTrophy.text = DataManager.GetUserTrophy().ToString();
        }
        // A draw counts as not a win, so it hides the reward panel and plays the lose sound, as a
        // loss does.
        bool isWin = score_MyTeam > score_otherTeam;           
            
        if (score_MyTeam == score_otherTeam)
        {
            ImageTitle.sprite = GameConfigurations.Instance.gameResult_drawn;
        }
        else
        {
            ImageTitle.sprite = isWin ? GameConfigurations.Instance.gameResult_win : GameConfigurations.Instance.gameResult_lose;
        }      
        Panel_reward.transform.parent.gameObject.SetActive(isWin);
        if (isWin)
        {
            // Reward Chest
            int _chestIndexFromGenerator = 0;
            // An index of -1 from the chest generator greys the chest and shows the out-of-slot
            // mark, but the chest is still displayed.
            ChestProportion chest = GameDB.Instance.chestCycleRegularManager.GetNextChest(out _chestIndexFromGenerator);
            if(chest != null)
            {
                UI_boxSkeleton.gameObject.SetActive(true);
                UI_boxSkeleton.skeletonDataAsset = chest.DataAsset;
                UI_boxSkeleton.initialSkinName = chest.Skin;
                UI_boxSkeleton.Initialize(true);
                UI_text_chest.text = chest.ChestType.ToString();
                UI_boxSkeleton.color = _chestIndexFromGenerator == -1 ? Color.gray : Color.white;
                UI_box_OutOfSlot.SetActive(_chestIndexFromGenerator == -1);
            }      
            
            // Reward COIN
            int _goldEarned = GameConst.GoldGain_Base + GameConst.GoldGain_BonusPerUserLevel * DataManager.GetUserLevel();
            // Gold is the base plus the per-level bonus times the user level. It is added to the
            // stored gold and also kept in GameContext.coinLastTime.
            UI_text_coin.text = string.Format("{0} GOLD", _goldEarned.ToString());
            textCoin.text = _goldEarned.ToString();            
            DataManager.SetGold(DataManager.GetGold() + _goldEarned);
            GameContext.coinLastTime = _goldEarned;

            victoryEffect.SetActive(true);
            SoundUtils.PlaySound(victorySound);
        }
        else
        {
            SoundUtils.PlaySound(loseSound);
        }
                
    }

    /// <summary>
    /// Applies EXPEarn to the hero's stored EXP and allows at most one level-up per call. A total
    /// below zero is clamped to zero. When there is no next-level entry, the bar shows full with
    /// MAX.
    /// </summary>
    public void UpdateHero(Hero myHero, int EXPEarn)
    {
        hero = myHero;
        int currentLevel = DataManager.GetHeroLevel(myHero.ID);
        heroLevel = currentLevel;
        heroGrade = DataManager.GetHeroGrade(myHero.ID);
        int previousEXP = DataManager.GetHeroEXP(myHero.ID);
        Text_heroLevel.text = currentLevel.ToString();
        Text_heroName.text = myHero.HeroName;
        Image_heroIcon.sprite = GameConfigurations.Instance.iconClasses[(int)myHero.Class];

        // Curren EXP
        UpStarHero upStarData = GameDB.Instance.upStarManager.GetNextLevelData(heroGrade, currentLevel);
        int currentNextLevelEXPRequired = upStarData != null ? upStarData.ExpRequired : 0;

        int NewEXP = previousEXP + EXPEarn;
        if (NewEXP < 0) NewEXP = 0;

        bool isLevelUp = false;
        // Level UP
        if (upStarData != null)
        {
            // The last level of a grade goes on only through the star upgrade, so its EXP gathers.
            if (NewEXP >= currentNextLevelEXPRequired && upStarData.Star == heroGrade)
            {
                // Example: 80 EXP held, 50 earned and 100 required give 130. The level rises by
                // one, 30 carries over, and the next level's requirement is looked up; if there is
                // none, the old requirement stays.
                currentLevel++;
                NewEXP -= currentNextLevelEXPRequired;
                isLevelUp = true;
                upStarData = GameDB.Instance.upStarManager.GetNextLevelData(heroGrade, currentLevel);
                if (upStarData != null)
                {
                    currentNextLevelEXPRequired = upStarData.ExpRequired;
                }

            }

            // Update UI
            if (upStarData != null)
            {
                Image_heroLevelProcess.fillAmount = (float)previousEXP / (float)currentNextLevelEXPRequired;
                Text_heroLevelProcess.text = string.Format(StringFormat_levelProcess, previousEXP, currentNextLevelEXPRequired);
            }
            else
            {
                Image_heroLevelProcess.fillAmount = 1;
                Text_heroLevelProcess.text = "MAX";
            }

        }
        else
        {
            Image_heroLevelProcess.fillAmount = 1;
            Text_heroLevelProcess.text = "MAX";
        }

        if (isLevelUp)
        {
            // On a level-up, the bar first fills from the old EXP to full over one second after a
            // one-second delay. It then spawns the level-up panel and runs from zero to the
            // carried EXP while showing the new level number.
            UpdateHeroLevelProcess(previousEXP, currentNextLevelEXPRequired, currentNextLevelEXPRequired, 1, 1,
               () =>
               {
                   OnCompleteEXPRun();

                   UpdateHeroLevelProcess(0, NewEXP, currentNextLevelEXPRequired, 1, 0, null);
                   Text_heroLevel.text = currentLevel.ToString();
               });
        }
        else if (upStarData != null)
        {
            // Without a level-up, the bar slides from the old EXP to the new EXP over two seconds
            // after one second.
            UpdateHeroLevelProcess(previousEXP, NewEXP, currentNextLevelEXPRequired, 2, 1, null);
        }
        DataManager.SetHeroLevel(myHero.ID, currentLevel);
        DataManager.SetHeroEXP(myHero.ID, NewEXP);
    }

    private void OnCompleteEXPRun()
    {
        // The panel comes from SimplePool and its scale is reset to one. It is given the hero ID,
        // the grade and the level stored when UpdateHero started.
        PanelHeroLevelUp panelLevelUp = SimplePool.Spawn<PanelHeroLevelUp>(panelHeroLevelUpPrefab);
        panelLevelUp.transform.localScale = Vector3.one;
        panelLevelUp.SetLevelUp(hero.ID, heroGrade, heroLevel);
    }

    /// <summary>
    /// Tweens a value from startValue to endValue and shows it as a fill ratio of totalValue and as
    /// an integer "value/total" label. On completion both snap to endValue before OnComplete is
    /// called.
    /// </summary>
    private void UpdateHeroLevelProcess(float startValue, float endValue, float totalValue, float duration, float delay, TweenCallback OnComplete)
    {
        Image_heroLevelProcess.fillAmount = startValue / totalValue;
        float _tempChangeValue = startValue;
        DOTween.To(()=> _tempChangeValue, x => {
            _tempChangeValue = x;
            Text_heroLevelProcess.text = string.Format(StringFormat_levelProcess, (int)_tempChangeValue, (int)totalValue);
            Image_heroLevelProcess.fillAmount =  _tempChangeValue / totalValue;
        }, endValue, duration).SetDelay(delay).SetEase(Ease.OutCubic).OnComplete(()=> {
            _tempChangeValue = endValue;
            Image_heroLevelProcess.fillAmount = endValue / totalValue;
            Text_heroLevelProcess.text = string.Format(StringFormat_levelProcess, (int)_tempChangeValue, (int)totalValue);
            if(OnComplete != null)
            {
                OnComplete();
            }
        }
        );
    }
    
    private void OnButtonOKClick()
    {
        GameContext.LoadLevelAsyn("LobbyGame", true, true);
    }
        
    private void OnDestroy()
    {
        // Restores the escape handling that Instance disabled.
        GameContext.isDisableEscape = false;
    }
}
