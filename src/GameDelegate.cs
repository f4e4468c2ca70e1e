/*
 * Declares static delegate fields that serve as global hooks for gold, gem, point, shop, radar,
 * control and hero-upgrade changes. Code subscribes with += and invokes the field directly. The
 * fields start null, so invoking one with no subscribers throws a NullReferenceException.
 */
using UnityEngine;

public class GameDelegate : MonoBehaviour
{
    /// <summary>
    /// Only the delegate type is declared here; no static field of this type exists.
    /// </summary>
    public delegate void OnDelegateObject(object obj = null);

    public delegate void OnGoldChange();

    public static OnGoldChange onGoldChange;

    /// <summary>
    /// The animated variants pass a target value together with a time and a delay for listeners to
    /// use.
    /// </summary>
    public delegate void OnGoldChangeWithAnim(int target, float time, float delay);

    public static OnGoldChangeWithAnim onGoldChangeWithAnim;

    public delegate void OnGemChanged();
    public static OnGemChanged onGemChange;

    public delegate void OnGemChangeWithAnim(int target, float time, float delay);
    public static OnGemChangeWithAnim onGemChangeWithAnim;

    public delegate void OnPointChanged();
    public static OnPointChanged onPointChanged;

    public delegate void OnPointChangedWithAnim(int target, float time, float delay);
    public static OnPointChangedWithAnim onPointChangedWithAnim;

    /// <summary>
    /// The type argument defaults to an empty string when omitted.
    /// </summary>
    public delegate void OnOpenShop(string type = "");
    public static OnOpenShop onOpenShop;

    public delegate void OnRadarChanged();
    public static OnRadarChanged onRadarChange;

    public delegate void OnControlChanged();
    public static OnControlChanged onControlChanged;

    public delegate void OnHeroUpgraded();
    public static OnHeroUpgraded onHeroUpgraded;


}
