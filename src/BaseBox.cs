using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every popup. Open boxes are kept in opening order; the last one still shown is
/// currentBaseBox, the one Escape closes.
/// </summary>
public class BaseBox : MonoBehaviour
{
    private static List<BaseBox> openBoxes = new List<BaseBox>();

    public static BaseBox currentBaseBox
    {
        get
        {
            // Boxes hidden or destroyed some other way drop out here.
            openBoxes.RemoveAll(box => box == null || !box.gameObject.activeInHierarchy);
            return openBoxes.Count > 0 ? openBoxes[openBoxes.Count - 1] : null;
        }
    }

    /// <summary>
    /// Raised after the box is closed by OnClickCloseButton.
    /// </summary>
    public Action OnCloseBox;
    protected GameDelegate.OnDelegateObject _onCloseClick;
    protected object _closeObject;

    private void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnEnable()
    {
        openBoxes.Remove(this);
        openBoxes.Add(this);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnClickCloseButton()
    {
        CloseCurrentBox();
        if (_onCloseClick != null)
        {
            _onCloseClick(_closeObject);
        }
        if (OnCloseBox != null)
        {
            OnCloseBox();
        }
    }

    /// <summary>
    /// Hides the box without the close callbacks, for callers that open another box next.
    /// </summary>
    public void CloseCurrentBox()
    {
        gameObject.SetActive(false);
    }

    public void OnEscapePress()
    {
        OnClickCloseButton();
    }

    public void ClearAllBox()
    {
        foreach (BaseBox box in openBoxes.ToArray())
        {
            if (box != null)
            {
                box.CloseCurrentBox();
            }
        }
        openBoxes.Clear();
    }
}
