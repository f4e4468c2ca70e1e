/*
 * Extension that returns a component's transform cast to RectTransform, or null otherwise.
 */
using UnityEngine;

public static class UIExtension
{
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
