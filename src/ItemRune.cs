using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Capture point. A character standing inside its area (trigger radius) becomes the taker and
/// captures it after standing there for the capture time; the master client runs the capture and
/// the game rule mirrors taker and text to the others.
/// </summary>
public class ItemRune : ItemInterface
{
    /// <summary>
    /// The character that captured the last rune, set by the game rule.
    /// </summary>
    public static CharacterMainController CharacterOwner;

    [SerializeField] private TextMeshPro textView;

    /// <summary>
    /// Called with the taker's OnlineID when a character starts or stops taking the rune.
    /// </summary>
    public Action<int> onPlayerTakeEvent;
    public Action<int> onPlayerExitEvent;

    private float captureTime;
    private float captureArea;
    private float captureDelay;
    private bool captureReset;
    private bool restrictWeapon, restrictSkill, restrictAbility, restrictHitting;

    private float _progress;
    private float _delay;
    private string _textShown;
    private bool _captured;
    private List<CharacterMainController> _inArea = new List<CharacterMainController>();

    public CharacterMainController CurrentTaker { get; private set; }

    public string TextView
    {
        set { textView.text = value; }
    }

    private void Awake()
    {
        itemType = ItemType.RUNE;
    }

    /// <summary>
    /// captureTime: seconds the taker must stand inside; captureArea: radius of the area;
    /// captureDelay: pause after a restricted action of the taker (shooting, skill, ability or
    /// being hit, each when its flag is set); reset: progress is lost when the taker leaves.
    /// </summary>
    public void Init(float captureTime, float captureArea, float captureDelay, bool reset, bool restrictWeapon, bool restrictSkill, bool restrictAbility, bool restrictHitting)
    {
        this.captureTime = captureTime;
        this.captureArea = captureArea;
        this.captureDelay = captureDelay;
        captureReset = reset;
        this.restrictWeapon = restrictWeapon;
        this.restrictSkill = restrictSkill;
        this.restrictAbility = restrictAbility;
        this.restrictHitting = restrictHitting;
        GetComponent<CircleCollider2D>().radius = captureArea;
        _progress = 0;
        _delay = 0;
        _textShown = string.Empty;
        _captured = false;
        _inArea.Clear();
        CurrentTaker = null;
        TextView = string.Empty;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CharacterMainController character = collision.GetComponent<CharacterMainController>();
        if (character != null && !_inArea.Contains(character))
            _inArea.Add(character);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        _inArea.Remove(collision.GetComponent<CharacterMainController>());
    }

    private void Update()
    {
        // Dead characters are deactivated without leaving the trigger.
        _inArea.RemoveAll(c => c == null || !c.gameObject.activeInHierarchy);
        if (!PhotonNetwork.isMasterClient || _captured)
            return;

        if (CurrentTaker != null && !_inArea.Contains(CurrentTaker))
        {
            CharacterMainController taker = CurrentTaker;
            if (onPlayerExitEvent != null)
                onPlayerExitEvent(taker.OnlineController.playerData.PlayerInfor.OnlineID);
            RemoveTaker(taker);
            if (captureReset)
                _progress = 0;
            ShowSeconds();
        }
        if (CurrentTaker == null && _inArea.Count > 0)
        {
            CharacterMainController taker = _inArea[0];
            if (onPlayerTakeEvent != null)
                onPlayerTakeEvent(taker.OnlineController.playerData.PlayerInfor.OnlineID);
            UpdateTaker(taker);
            _delay = 0;
        }
        if (CurrentTaker == null)
            return;

        if (!CurrentTaker.CheckStateAvailable(restrictWeapon, restrictSkill, restrictAbility, restrictHitting))
            _delay = captureDelay;
        else if (_delay > 0)
            _delay -= Time.deltaTime;
        else
            _progress += Time.deltaTime;

        Singleton<GUIManager>.Instance.SetCountDownPercent(Mathf.Clamp01(_progress / captureTime));
        ShowSeconds();
        if (_progress >= captureTime)
        {
            _captured = true;
            GameEvent.ItemTouchPlayer.Instance.player = CurrentTaker;
            GameEvent.ItemTouchPlayer.Instance.item = this;
            GameUtils.RaiseMessage(GameEvent.ItemTouchPlayer.Instance);
        }
    }

    /// <summary>
    /// Shows the whole seconds left and reports each change (ItemChangeValue).
    /// </summary>
    private void ShowSeconds()
    {
        int seconds = Mathf.CeilToInt(captureTime - _progress);
        string text = CurrentTaker != null ? seconds.ToString() : string.Empty;
        if (text == _textShown)
            return;
        _textShown = text;
        TextView = text;
        GameEvent.ItemChangeValue.Instance.item = this;
        GameEvent.ItemChangeValue.Instance.stringValue = text;
        GameEvent.ItemChangeValue.Instance.numberValue = seconds;
        GameUtils.RaiseMessage(GameEvent.ItemChangeValue.Instance);
    }

    public void UpdateTaker(CharacterMainController character)
    {
        if (CurrentTaker != null && CurrentTaker != character)
            CurrentTaker.circleRune.SetActive(false);
        CurrentTaker = character;
        character.circleRune.SetActive(true);
        GUIManager gui = Singleton<GUIManager>.Instance;
        gui.SetCountDownObject(true, false, false, null, null);
        gui.SetRunSide(character.OnlineController.playerData.PlayerInfor.TeamCode == PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode);
        RaiseUpdateTaker();
    }

    public void RemoveTaker(CharacterMainController character)
    {
        if (character == null || character != CurrentTaker)
            return;
        character.circleRune.SetActive(false);
        CurrentTaker = null;
        Singleton<GUIManager>.Instance.SetCountDownObject(false, false, false, null, null);
        RaiseUpdateTaker();
    }

    private void RaiseUpdateTaker()
    {
        GameEvent.PvPEvent.ItemRuneUpdateTaker.Instance.character = CurrentTaker;
        GameEvent.PvPEvent.ItemRuneUpdateTaker.Instance.itemRune = this;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.ItemRuneUpdateTaker.Instance);
    }

    /// <summary>
    /// Points on the edge of the capture area, for bots circling it.
    /// </summary>
    public List<Vector2> GetCirclePoints()
    {
        List<Vector2> points = new List<Vector2>();
        for (int i = 0; i < 8; i++)
            points.Add(MzU.GetCirclePoints(transform.position, captureArea, i * Mathf.PI / 4));
        return points;
    }

    private void OnDisable()
    {
        if (CurrentTaker != null)
            CurrentTaker.circleRune.SetActive(false);
        CurrentTaker = null;
        _inArea.Clear();
    }
}
