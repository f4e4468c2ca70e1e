// Stand-in for EasyTouch Controls' ETCJoystick: holds its axes; the host holds a direction (Hold) and lets go (Release), and the joystick raises the events the scene wired, onMove once a frame while held.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ETCAxis
{
    public float axisValue;
}

public class ETCJoystick : MonoBehaviour
{
    [System.Serializable] public class OnMoveStartHandler : UnityEvent { }
    [System.Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }
    [System.Serializable] public class OnMoveSpeedHandler : UnityEvent<Vector2> { }
    [System.Serializable] public class OnMoveEndHandler : UnityEvent { }
    [System.Serializable] public class OnTouchStartHandler : UnityEvent { }
    [System.Serializable] public class OnTouchUpHandler : UnityEvent { }

    public OnMoveStartHandler onMoveStart = new OnMoveStartHandler();
    public OnMoveHandler onMove = new OnMoveHandler();
    public OnMoveSpeedHandler onMoveSpeed = new OnMoveSpeedHandler();
    public OnMoveEndHandler onMoveEnd = new OnMoveEndHandler();
    public OnTouchStartHandler onTouchStart = new OnTouchStartHandler();
    public OnTouchUpHandler onTouchUp = new OnTouchUpHandler();

    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();

    private static readonly List<ETCJoystick> held = new List<ETCJoystick>();
    private bool isOnMove;

    static ETCJoystick()
    {
        EngineLoop.PreUpdate += MoveHeld;
        EngineLoop.Resetting += held.Clear;
    }

    public Vector2 JoystickValue => new Vector2(axisX.axisValue, axisY.axisValue);

    /// <summary>The host's finger: holds the thumb at direction (length clamped to 1). The first hold raises
    /// onTouchStart, a non-zero one onMoveStart; onMove and onMoveSpeed follow every frame until Release.</summary>
    public void Hold(Vector2 direction)
    {
        direction = Vector2.ClampMagnitude(direction, 1f);
        if (!held.Contains(this))
        {
            held.Add(this);
            onTouchStart.Invoke();
        }
        axisX.axisValue = direction.x;
        axisY.axisValue = direction.y;
        if (!isOnMove && direction != Vector2.zero)
        {
            isOnMove = true;
            onMoveStart.Invoke();
        }
    }

    /// <summary>Lets go: the thumb returns to the centre (a last onMove with zero), then onMoveEnd and onTouchUp.</summary>
    public void Release()
    {
        if (!held.Remove(this))
        {
            return;
        }
        axisX.axisValue = axisY.axisValue = 0f;
        onMove.Invoke(Vector2.zero);
        onMoveSpeed.Invoke(Vector2.zero);
        if (isOnMove)
        {
            isOnMove = false;
            onMoveEnd.Invoke();
        }
        onTouchUp.Invoke();
    }

    private static void MoveHeld()
    {
        held.RemoveAll(j => j == null);
        foreach (ETCJoystick joystick in held.ToArray())
        {
            if (joystick.isActiveAndEnabled && joystick.isOnMove)
            {
                joystick.onMove.Invoke(joystick.JoystickValue);
                joystick.onMoveSpeed.Invoke(joystick.JoystickValue);
            }
        }
    }
}
