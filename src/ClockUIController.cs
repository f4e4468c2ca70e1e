/*
 * Drives a mm:ss clock label from DataManager.ServerTime. Init stores the target duration and
 * callback, SetStartTime supplies the start, and StartClock turns them into an end time. The owner
 * must then call UpdateClock each frame, since the class has no Update of its own. While paused,
 * the end time is pushed forward by unscaled frame time so paused time is not counted. Near the
 * end it shows digits on PvPManager's countdown text and raises GameEndingSoon once; when time
 * runs out it plays a sound and invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FMODUnity;

public class ClockUIController : MonoBehaviour
{
    private double _temp_currentTime;
    public enum ClockMode
    {
        COUNTDOWN, COUNTUP
    }
    public delegate void OnDone();
    public ClockMode clockMode;
    private double targetTime;
    private double _temp_time2End;
    private double _temp_startTime;
    private double _temp_endTime;
    private double _temp_totalTime;
    [SerializeField]
    private Text Text_time;
    [SerializeField]
    private Text Text_infor;
    private OnDone onDone;
    private bool _isStart;
    public bool isPauseTime;
    private bool _showEndingSoon;
    [SerializeField]
    [EventRef]
    private string eventTimeOut;
    public void SetTextColor(Color _col)
    {
        Text_time.color = _col;
    }

    public void Init(ClockMode mode, double targetTime, string infor, OnDone onDone)
    {
        // A negative target is only logged; initialisation carries on, and the guard in
        // UpdateClock then keeps the clock from ticking.
        if (targetTime < 0)
        {
            Debug.Log("init Time < 0 ,disable this thing");
        }
        _isStart = false;
        clockMode = mode;
        this.targetTime = targetTime;
        _temp_time2End = targetTime;

        _temp_totalTime = 0;


        this.onDone = onDone;
        _showEndingSoon = false;
        lastTime = (int)targetTime;


        Text_time.text = string.Empty;
        Text_infor.text = infor;
    }

    public void UpdateClock()
    {
        if (isPauseTime)
        {

            // Moving the end time forward keeps the remaining time (end minus server time) frozen
            // while paused.
            _temp_endTime += Time.unscaledDeltaTime;
            _temp_totalTime += Time.unscaledDeltaTime;
            return;
        }
        // Nothing runs before StartClock, after remaining time has gone negative, or while the
        // object is inactive.
        if (!_isStart || _temp_time2End < 0 || !gameObject.activeSelf) return;


        _temp_currentTime = DataManager.ServerTime;

        _temp_totalTime = DataManager.ServerTime - _temp_startTime;
        // set ui
        string txt = string.Format("{0}:{1}", ((int)_temp_time2End / 60).ToString("00"), ((int)_temp_time2End % 60).ToString("00"));
        Text_time.text = txt;

        _temp_time2End = _temp_endTime - DataManager.ServerTime;


        // lastTime is the previous tick's whole seconds, so digits show only when the whole-second
        // value has just dropped at the 30, 15 and 10 marks or from 5 down; e.g. lastTime 31 and
        // remaining 30.9 show 30.
        if (lastTime == 31 || lastTime == 16 || lastTime == 11 || (lastTime <= 6 && _temp_time2End > 0))
        {
            if (lastTime > (int)_temp_time2End)
            {
                PvPManager.Instance.textCountDown.gameObject.SetActive(true);
                PvPManager.Instance.textCountDown.text = (lastTime - 1) + string.Empty;
            }
        }

        // Raised once per Init, on the first tick where the previous whole-second value is below
        // 10.
        if (!_showEndingSoon && lastTime < 10)
        {
            GameUtils.RaiseMessage(SingletonClass<GameEvent.PvPEvent.GameEndingSoon>.Instance);
            _showEndingSoon = true;
        }

        lastTime = (int)_temp_time2End;
        // After this tick the early return above stops further calls, so the sound and callback
        // fire once.
        if (_temp_time2End < 0)
        {
            SoundUtils.PlaySound(eventTimeOut, Vector3.zero, 10);

            if (onDone != null)
            {
                Debug.LogError("Do on done");
                onDone.Invoke();
            }
        }

    }
    int lastTime;
    public void SetStartTime(double startTime)
    {
        _temp_startTime = startTime;
    }

    public double GetStartTime()
    {
        return _temp_startTime;
    }

    public void StartClock()
    {
        _temp_endTime = _temp_startTime + targetTime;
        _isStart = true;
    }

    public void Reset()
    {

    }

    /// <summary>
    /// Remaining seconds as of the last tick; the total is server time minus the start time, plus
    /// any paused frames since then.
    /// </summary>
    public float GetTime_Current { get { return (float)_temp_time2End; } }
    public float GetTime_Total { get { return (float)_temp_totalTime; } }

}
