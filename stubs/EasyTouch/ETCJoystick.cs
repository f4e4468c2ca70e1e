// Stand-in for EasyTouch Controls' ETCJoystick: the host holds a direction (Hold) and lets go (Release), and the joystick raises the events the scene wired, onMove once a frame while held.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    [System.Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }
    [System.Serializable] public class OnTouchStartHandler : UnityEvent { }
    [System.Serializable] public class OnTouchUpHandler : UnityEvent { }

    public OnMoveHandler onMove = new OnMoveHandler();
    public OnTouchStartHandler onTouchStart = new OnTouchStartHandler();
    public OnTouchUpHandler onTouchUp = new OnTouchUpHandler();

    private static readonly List<ETCJoystick> held = new List<ETCJoystick>();
    private Vector2 thumb;
    private bool isOnMove;

    static ETCJoystick()
    {
        EngineLoop.PreUpdate += MoveHeld;
        EngineLoop.Resetting += held.Clear;
    }

    /// <summary>The host's finger: holds the thumb at direction (length clamped to 1). The first hold raises
    /// onTouchStart; once the thumb is off the centre, onMove follows every frame until Release.</summary>
    public void Hold(Vector2 direction)
    {
        direction = Vector2.ClampMagnitude(direction, 1f);
        if (!held.Contains(this))
        {
            held.Add(this);
            onTouchStart.Invoke();
        }
        thumb = direction;
        if (direction != Vector2.zero)
        {
            isOnMove = true;
        }
    }

    /// <summary>Lets go: the thumb returns to the centre (a last onMove with zero), then onTouchUp.</summary>
    public void Release()
    {
        if (!held.Remove(this))
        {
            return;
        }
        thumb = Vector2.zero;
        onMove.Invoke(Vector2.zero);
        isOnMove = false;
        onTouchUp.Invoke();
    }

    private static void MoveHeld()
    {
        held.RemoveAll(j => j == null);
        foreach (ETCJoystick joystick in held.ToArray())
        {
            if (joystick.isActiveAndEnabled && joystick.isOnMove)
            {
                joystick.onMove.Invoke(joystick.thumb);
            }
        }
    }
}
