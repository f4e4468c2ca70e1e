/*
 * Drives the full-screen team panel shown before and after a match. ShowIntro slides the two team
 * panels in and out over the time left until a server end time. At that time a coroutine fires the
 * intro callback, kills the slide sequences, restores the saved panel positions and hides the
 * object. ShowOutro fills each player row's score and shows the result and a confirm button; its
 * click fires the outro callback and resets the panels. The row lists are built lazily from the
 * children of PanelPlayer and PanelEnemy.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelIntroIngame : MonoBehaviour
{
    public GameObject Panel_main;
    public GameObject Panel_mini;
    public GameObject Panel_myteam;
    public GameObject Panel_otherTeam;
    public Text Text_textMid;
    public Text Text_scoreMyTeam;
    public Text Text_ScoreOtherTeam;
    public Image Image_result;
    public Button Button_Confirm;

    public Transform PanelPlayer;
    public Transform PanelEnemy;

    private List<PanelBattlePlayerInfor> _Panel_enemiesInfor;
    private List<PanelBattlePlayerInfor> _Panel_playerInfors;

    private Vector3 _pos_root_panel_myTeam;
    private Vector3 _pos_root_panel_otherTeam;
    private TweenCallback _introCallBack;
    private TweenCallback _outtroCallback;
    private Sequence _s1;
    private Sequence _s2;

    /// <summary>
    /// Built on first access from PanelPlayer's children and then cached, so rows added later are
    /// not picked up. A child without the component adds a null entry.
    /// </summary>
    [HideInInspector]
    public List<PanelBattlePlayerInfor> Panel_playerInfors
    {
        get
        {
            if (_Panel_playerInfors == null)
            {
                _Panel_playerInfors = new List<PanelBattlePlayerInfor>();
                foreach (Transform item in PanelPlayer)
                {
                    PanelBattlePlayerInfor heroInforPanel = item.gameObject.GetComponent<PanelBattlePlayerInfor>();
                    _Panel_playerInfors.Add(heroInforPanel);
                }
            }
            return _Panel_playerInfors;
        }
    }

    [HideInInspector]
    public List<PanelBattlePlayerInfor> Panel_enemiesInfors
    {
        get
        {
            if (_Panel_enemiesInfor == null)
            {
                _Panel_enemiesInfor = new List<PanelBattlePlayerInfor>();
                foreach (Transform item in PanelEnemy)
                {
                    PanelBattlePlayerInfor heroInforPanel = item.gameObject.GetComponent<PanelBattlePlayerInfor>();
                    _Panel_enemiesInfor.Add(heroInforPanel);
                }
            }
            return _Panel_enemiesInfor;
        }
    }

    /// <summary>
    /// Rows and characters pair by index. Rows beyond the character count are hidden, and extra
    /// characters get no row.
    /// </summary>
    public void ShowPlayerInfor(List<CharacterMainController> _char, PanelBattlePlayerInfor[] view)
    {
        for (int i = 0; i < view.Length; i++)
        {
            if (i < _char.Count)
            {
                view[i].gameObject.SetActive(true);
                view[i].Show(_char[i]);
            }
            else
            {
                view[i].gameObject.SetActive(false);

            }
        }

    }
    /// <summary>
    /// Shows the object with the mini panel, team panels, middle text, button and result image
    /// hidden.
    /// </summary>
    public void Prepare()
    {
        gameObject.SetActive(true);
        Panel_mini.SetActive(false);
        Panel_myteam.SetActive(false);
        Panel_otherTeam.SetActive(false);
        Text_textMid.gameObject.SetActive(false);
        Button_Confirm.gameObject.SetActive(false);
        Image_result.gameObject.SetActive(false);

    }

    public void ShowIntro(double endTime, TweenCallback onCompleteCallback)
    {
        _introCallBack = onCompleteCallback;

        gameObject.SetActive(true);
        Panel_mini.SetActive(true);
        Panel_myteam.SetActive(true);
        Panel_otherTeam.SetActive(true);
        // Running tweens on the panels are killed so they do not fight the new slides. The
        // positions saved next are restored when the intro ends.
        Panel_myteam.transform.DOKill();
        Panel_otherTeam.transform.DOKill();

        _pos_root_panel_myTeam = Panel_myteam.transform.localPosition;
        _pos_root_panel_otherTeam = Panel_otherTeam.transform.localPosition;

        Button_Confirm.gameObject.SetActive(false);
        Image_result.gameObject.SetActive(false);
        Text_scoreMyTeam.text = string.Empty;
        Text_ScoreOtherTeam.text = string.Empty;

        Text_textMid.transform.DOScale(Vector3.zero, 0.5f).From().SetDelay(2).OnStart(() =>
        {
            Text_textMid.gameObject.SetActive(true);
        });
        // Seconds left until endTime by server clock, which scales the slides and the text spin.
        // With 9 s left, each team panel slides in from 5000 units away over 3 s, holds 3 s, then
        // slides 3 s out the other side. The middle text spins in after 4.5 s.
        float _timeCD = (float)(endTime - DataManager.ServerTime);
        Text_textMid.transform.DORotate(new Vector3(0.0f, 0.0f, 300.0f), 0.5f, RotateMode.Fast).From().SetDelay(_timeCD / 2);

        float X = Panel_myteam.transform.localPosition.x;
        _s1 = DOTween.Sequence();
        _s1.Append(Panel_myteam.transform.DOLocalMoveX(X + 5000, _timeCD / 3).From().SetEase(Ease.InOutExpo));
        _s1.Append(Panel_myteam.transform.DOLocalMoveX(X - 5000, _timeCD / 3).SetDelay(_timeCD / 3).SetEase(Ease.InOutExpo));
        _s1.Play();

        float XO = Panel_otherTeam.transform.localPosition.x;
        _s2 = DOTween.Sequence();
        _s2.Append(Panel_otherTeam.transform.DOLocalMoveX(XO - 5000, _timeCD / 3).From().SetEase(Ease.InOutExpo));
        _s2.Append(Panel_otherTeam.transform.DOLocalMoveX(XO +5000, _timeCD / 3).SetDelay(_timeCD / 3).SetEase(Ease.InOutExpo));
        _s2.Play();

        StartCoroutine(DoShowIntro(endTime));
    }

    private IEnumerator<WaitForSeconds> DoShowIntro(double endTime)
    {
        // The wait is recomputed from server time, so a late start waits less. At or past endTime
        // nothing is yielded, and the callback runs at once inside the StartCoroutine call.
        double _wait = endTime - DataManager.ServerTime;
        if (_wait > 0)
        {
            yield return Yielders.Get((float)_wait);
        }

        if(_introCallBack != null)
        {
            _introCallBack();
        }

        if(_s1 != null)
        {
            _s1.Kill();
        }
        if (_s2 != null)
        {
            _s2.Kill();
        }
        Panel_myteam.transform.localPosition = _pos_root_panel_myTeam;
        Panel_otherTeam.transform.localPosition = _pos_root_panel_otherTeam;
        gameObject.SetActive(false);
    }

    public void ShowOutro(int score_myTeam, int score_otherTeam, TweenCallback onCompleteCallback)
    {
        _outtroCallback = onCompleteCallback;

        // Each row shows scores for the character from its last Show. Rows that were never shown
        // return without changes.
        foreach (PanelBattlePlayerInfor item in Panel_playerInfors) {
            item.ShowScore();
        }
        foreach (PanelBattlePlayerInfor item in Panel_enemiesInfors)
        {
            item.ShowScore();
        }
        gameObject.SetActive(true);
        Panel_mini.SetActive(true);
        Panel_myteam.SetActive(true);
        Panel_otherTeam.SetActive(true);
        Panel_myteam.transform.DOKill();
        Panel_otherTeam.transform.DOKill();

        // Saved for the confirm click, which restores them after killing the shrink and move
        // tweens below.
        _pos_root_panel_myTeam = Panel_myteam.transform.localPosition;
        _pos_root_panel_otherTeam = Panel_otherTeam.transform.localPosition;

        Text_scoreMyTeam.text = score_myTeam.ToString();
        Text_ScoreOtherTeam.text = score_otherTeam.ToString();

        Button_Confirm.gameObject.SetActive(true);
        // The listener from an earlier outro is removed, so one click fires the callback once.
        Button_Confirm.onClick.RemoveAllListeners();
        Button_Confirm.onClick.AddListener(() => {

            if (_outtroCallback != null)
            {
                _outtroCallback();
            }
            Panel_myteam.transform.DOKill();
            Panel_otherTeam.transform.DOKill();
            Panel_myteam.transform.localPosition = _pos_root_panel_myTeam;
            Panel_otherTeam.transform.localPosition = _pos_root_panel_otherTeam;
            gameObject.SetActive(false);


        });

        Image_result.gameObject.SetActive(true);

        if (score_myTeam == score_otherTeam)
        {
            Image_result.sprite = GameConfigurations.Instance.gameResult_drawn;
        }
        else
        {
            Image_result.sprite = score_myTeam > score_otherTeam ? GameConfigurations.Instance.gameResult_win : GameConfigurations.Instance.gameResult_lose;
        }

        // Over one second, the other team shrinks to half and moves to my team's current height,
        // drawn behind it by becoming the first sibling. Meanwhile my team moves to y 0 at full
        // size.
        float Y = Panel_myteam.transform.localPosition.y;
        Panel_otherTeam.transform.DOScale(0.5f * Vector3.one, 1);
        Panel_otherTeam.transform.DOLocalMoveY(Y, 1);
        Panel_otherTeam.transform.SetAsFirstSibling();

        Panel_myteam.transform.DOLocalMoveY(0f, 1);
        Panel_myteam.transform.DOScale(1f * Vector3.one, 1);
    }
}
