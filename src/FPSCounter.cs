/*
 * Declares an empty behaviour whose only effect is requiring a Text component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class FPSCounter : MonoBehaviour
{
}
