/*
 * Tab toggle visuals: whenever the Toggle's value changes, the icon takes the on or off colour and
 * scale set in the Inspector. The starting look stays as authored until the first change.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_TabSelect : MonoBehaviour
{
    [SerializeField]
    Toggle toggleTab;

    [SerializeField]
    Image icon;

    [SerializeField]
    Text textName;

    [SerializeField]
    Color colorOff;
    [SerializeField]
    Color colorOn;

    [SerializeField]
    Vector3 scaleOff;
    [SerializeField]
    Vector3 scaleOn;

    private void Awake()
    {
        toggleTab.onValueChanged.AddListener(OnValueChange);
    }

    void OnValueChange(bool isOn)
    {
        icon.color = isOn ? colorOn : colorOff;
        icon.transform.localScale = isOn ? scaleOn : scaleOff;
    }
}
