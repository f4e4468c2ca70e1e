// Stand-in for UnityEngine.EventSystems: EventSystem, pointer event data and handler interfaces; the host sends taps through EventSystem.Tap.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        // Pointer ids held down over a UI object (between PointerDown and PointerUp).
        private static readonly HashSet<int> pressed = new HashSet<int>();

        static EventSystem() { EngineLoop.Resetting += () => { systems.Clear(); pressed.Clear(); }; }

        public static EventSystem current => systems.Count > 0 ? systems[systems.Count - 1] : null;

        protected virtual void OnEnable() { systems.Remove(this); systems.Add(this); }
        protected virtual void OnDisable() { systems.Remove(this); }

        public bool IsPointerOverGameObject(int pointerId) => pressed.Contains(pointerId);

        // --- host side: pointer input on a UI object (the receiver is the object or its nearest parent that handles the event) ---

        /// <summary>Press the pointer on target: OnPointerDown.</summary>
        public static void PointerDown(GameObject target, PointerEventData data)
        {
            pressed.Add(data.pointerId);
            data.pointerPress = Send<IPointerDownHandler>(target, h => h.OnPointerDown(data)) ?? target;
        }

        /// <summary>Release the pointer: OnPointerUp on the pressed object, then OnPointerClick when released over the same object.</summary>
        public static void PointerUp(GameObject target, PointerEventData data)
        {
            pressed.Remove(data.pointerId);
            GameObject down = data.pointerPress ?? target;
            Send<IPointerUpHandler>(down, h => h.OnPointerUp(data));
            GameObject click = Receiver<IPointerClickHandler>(target);
            if (click != null && click == Receiver<IPointerClickHandler>(down))
            {
                Send<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            }
            data.pointerPress = null;
        }

        /// <summary>Tap target (down, up, click); returns false when nothing on it or above it handles pointer events.</summary>
        public static bool Tap(GameObject target, int pointerId = -1)
        {
            if (Receiver<IPointerClickHandler>(target) == null && Receiver<IPointerDownHandler>(target) == null && Receiver<IPointerUpHandler>(target) == null)
            {
                return false;
            }
            var data = new PointerEventData(current) { pointerId = pointerId };
            PointerDown(target, data);
            PointerUp(target, data);
            return true;
        }

        /// <summary>The object itself or its nearest parent holding an active handler of T.</summary>
        public static GameObject Receiver<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                foreach (var c in t.GetComponents<Component>())
                {
                    if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static GameObject Send<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject go = Receiver<T>(target);
            if (go == null)
            {
                return null;
            }
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    call(h);
                }
            }
            return go;
        }
    }
}
