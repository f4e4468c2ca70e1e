/*
 * Shows a stack of notification rows, each a pooled Image prefab carrying NotiContent, inside this
 * RectTransform. Start builds a hero avatar lookup, and Init must run before AddTextLine because
 * it creates the row list and settings. AddTextLine parses a colon-separated line, spawns and
 * fills a row, and slides it in. It drops the oldest row once the count exceeds maxLine. Update
 * also removes the oldest row each time the refresh countdown expires, and each new line restarts
 * that countdown, so rows drain one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NotifPanelController : MonoBehaviour
{
    public bool TestMode;
    private int maxLine;

    private float _size_perLine;

    [SerializeField]
    private Image Prefab_Image_perTurn;



    [SerializeField] private Sprite panelMyTeam;
    [SerializeField] private Sprite panelEnemyTeam;


    private RectTransform rectTrans;

    private float refeshTime;

    List<Image> _list_shows;
    public HeroStatManager heroStatManager;
    Sprite[] spriteHero;
    void Start()
    {
        // spriteHero[i] holds the avatar for hero ID i + 1; IDs with no hero leave a null entry.
        spriteHero = new Sprite[heroStatManager.heroes.Length];
        for (int i = 0; i < spriteHero.Length; i++)
        {
            if (heroStatManager.GetHeroByID(i + 1) != null)
            {
                spriteHero[i] = heroStatManager.GetHeroByID(i + 1).avatar;
            }
        }
    }
    public void Init(int maxLine, float refreshTime = 3f)
    {
        _size_perLine = Prefab_Image_perTurn.mainTexture.height;
        _size_perLine = 80;
        _list_shows = new List<Image>();
        this.maxLine = maxLine;
        refeshTime = refreshTime;
        _lines = new List<string>();
        _tempcd = MzU.StopValue;
        rectTrans = this.GetComponent<RectTransform>();
    }
    public int _startFlyPos = -200;
    List<string> _lines = new List<string>();
    Image _newLine;
    string[] stringSplit;
    Sprite sp1;
    Sprite sp2;
    float _tempcd;
    void Update()
    {
        if (TestMode)
        {
            if (Input.GetKeyDown(KeyCode.Space)) PhotonPvPManager.Instance.Notif_ShowText(NotifTextID.CHARACTER_KILLED, new string[] { "A", "0", "B", "1", "0" });
        }

        // While lines remain, each expiry restarts the countdown at refeshTime and removes the
        // oldest row.
        if (_lines.Count > 0 && MzU.ManualCountdown(ref _tempcd, 0) == 1)
        {
            _tempcd = refeshTime;
            RemoveLongLine();
        }
    }



    public void AddTextLine(string text, Color color)
    {
        // Restarting here gives the newest line a full refresh period before the oldest row is
        // removed.
        _tempcd = refeshTime;
        _lines.Add(text);
        _newLine = SimplePool.Spawn(Prefab_Image_perTurn, Vector3.zero, Quaternion.identity);
        _newLine.DOKill();

        _newLine.transform.SetParent(rectTrans, false);


        // Expects name1:heroId1:name2:heroId2:score with 1-based IDs, e.g. "A:1:B:2:0" uses
        // spriteHero[0] and [1] and hides the stars; a non-numeric ID makes int.Parse throw.
        stringSplit = text.Split(':');
        sp1 = spriteHero[int.Parse(stringSplit[1]) - 1];
        sp2 = spriteHero[int.Parse(stringSplit[3]) - 1];
        _newLine.GetComponent<NotiContent>().SetContent(sp1,sp2, stringSplit[0], stringSplit[2], stringSplit[4]);
        _list_shows.Add(_newLine);

        // Going past maxLine removes the oldest row at once instead of waiting for the countdown.
        if (_lines.Count > maxLine)
        {
            RemoveLongLine();
        }

        UpdateText();
        // From() animates the row from x = _startFlyPos to its current anchored x over one second.
        _newLine.rectTransform.DOAnchorPosX(_startFlyPos, 1).From();
    }

    /// <summary>
    /// Only changes the most recently added row, so it belongs right after AddTextLine.
    /// </summary>
    public void SetPanel(bool isMyteam)
    {
        _newLine.sprite = isMyteam ? panelMyTeam : panelEnemyTeam;
    }

    /// <summary>
    /// Every other row tweens to the world y of the row above it, while the oldest slides to
    /// anchored y 100 and, when that tween ends, is despawned and the layout recomputed; it leaves
    /// _list_shows at once so indices match _lines.
    /// </summary>
    void RemoveLongLine()
    {
        _lines.RemoveAt(0);
        for (int i = _list_shows.Count - 1; i >= 1; i--)
        {
            _list_shows[i].DOKill();

            _list_shows[i].transform.DOMoveY(_list_shows[i - 1].transform.position.y, 0.2f);
        }
        var _longLine = _list_shows[0];
        _longLine.rectTransform.DOAnchorPosY(100, 0.2f).OnComplete(() =>{
            SimplePool.Despawn(_longLine.gameObject);
            UpdateText();
            _longLine.DOKill();
        });
        _list_shows.RemoveAt(0);
    }

    /// <summary>
    /// Kills each row's tweens and offsets row i by -i times the previous row's height, e.g.
    /// 80-unit rows sit at 0, -80, -160.
    /// </summary>
    void UpdateText()
    {
        float height = 0;
        for (int i = 0; i < _list_shows.Count; i++)
        {
            var image = _list_shows[i];
            image.DOKill();
            image.transform.DOKill();
            var rect = image.GetComponent<RectTransform>();

            rect.offsetMin = new Vector2(0, (-height)*i);
            rect.offsetMax = new Vector2(0, (-height) * i) ;
            image.name = rect.offsetMin + "_" + rect.offsetMax;
            height = rect.rect.height;

        }
    }

}
