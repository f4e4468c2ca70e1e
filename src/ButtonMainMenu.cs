/*
 * Base button that swaps sprite and text colour between enabled and disabled. While it is enabled,
 * Update fades the image alpha one way for timeScaleDefault seconds, then reverses, so the button
 * pulses.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMainMenu : MonoBehaviour
{
    [SerializeField] private Image imageButton;
    [SerializeField] private Text textTitle;
    [SerializeField] private Sprite spriteDisable;
    [SerializeField] private Sprite spriteEnable;
    [SerializeField] private Color colorTextNormal;
    [SerializeField] private Color colorTextEnable;

    //animate

    [SerializeField] private float timeScaleDefault = 1;
    /// <summary>
    /// The sign sets the fade direction. EnableButton makes it negative so each pulse starts by
    /// dimming.
    /// </summary>
    [SerializeField] private float speedColor = -0.5f; // change color of enable button ^-^
    private float timeOut;
    private float colorAlpha;
    private Color color = Color.white;
    private bool isEnable;

    public void EnableButton(bool isEnable)
    {
        this.isEnable = isEnable;
        imageButton.sprite = isEnable ? spriteEnable : spriteDisable;
        textTitle.color = isEnable ? colorTextEnable : colorTextNormal;

        if (isEnable)
        {
            // Scale and colour are reset in both branches, so a button turned off mid-pulse shows
            // fully opaque.
            transform.localScale = Vector3.one;
            timeOut = timeScaleDefault;
            speedColor = -Mathf.Abs(speedColor);
            imageButton.color = Color.white;
            // The alpha starts at 1 to match the white colour set just above.
            colorAlpha = 1;
        }
        else
        {
            transform.localScale = Vector3.one;
            imageButton.color = Color.white;
        }
    }

    public virtual void Update()
    {
        if (isEnable)
        {
            if (timeOut > 0)
            {
                timeOut -= Time.deltaTime;
                // Example: speed -0.5 with timeScaleDefault 1 fades the alpha from 1 to about 0.5
                // in one second, then back to about 1.
                colorAlpha += speedColor * Time.deltaTime;
                color.a = colorAlpha;
                imageButton.color = color;
            }
            else
            {
                // Direction flips each period, so the alpha swings between two levels and does not
                // drift away from them.
                speedColor = -speedColor;
                timeOut = timeScaleDefault;
            }
        }
    }
}
