/*
 * Popup dialog loaded from a resource prefab and configured through chained calls. Init creates or
 * reuses one shared instance and activates it. One of the Add variants then sets the message and
 * title texts, chooses which of the yes, no and close buttons are shown, and stores the callbacks
 * along with the object each one receives. The yes and no handlers call OnClickCloseButton before
 * they invoke the stored callback. Because the instance is shared, stored callbacks and objects
 * persist between openings until a later Add call overwrites them.
 */
using UnityEngine;
using UnityEngine.UI;
public class ConfirmBox : BaseBox
{
    /// <summary>
    /// Each Add method overwrites only the callbacks it takes. For example, AddMessageYes leaves
    /// _onNoClick as it was set by an earlier AddMessageYesNo.
    /// </summary>
    private GameDelegate.OnDelegateObject _onYesClick;
    private GameDelegate.OnDelegateObject _onNoClick;
    private GameDelegate.OnDelegateObject _onAutoHide;
    public GameObject noButton;
    public GameObject yesButton;
    public GameObject closeButton;
    public GameObject yesLabel;
    public GameObject noLabel;
    public GameObject messageLabel;
    public GameObject titleLabel;
    public GameObject blackGround;
    private object _yesObject;
    private object _noObject;
    private object _hideObject;
    /// <summary>
    /// The single shared popup object. Unity's overloaded null check also treats a destroyed object
    /// as null, so Init instantiates a new copy in that case.
    /// </summary>
    public static GameObject instance;
    public static GameObject GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// Returns the ConfirmBox component of the shared instance so that an Add call can be chained.
    /// The prefab is loaded from Resources only on the first call or after the instance was
    /// destroyed.
    /// </summary>
    public static ConfirmBox Init(bool IsBackgroundCanClick = false)
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load("BaseBox/ConfirmPopup") as GameObject) as GameObject;
        }
        instance.SetActive(true);
        // A disabled Button ignores clicks, so with the default false, tapping the dark background
        // does nothing. Pass true to let it respond.
        instance.GetComponent<ConfirmBox>().blackGround.GetComponent<Button>().enabled = IsBackgroundCanClick;
        return instance.GetComponent<ConfirmBox>();
    }
    /// <summary>
    /// OnClickCloseButton runs first, so the callback receives _yesObject only after that call has
    /// finished. A null callback means the click only runs the close step.
    /// </summary>
    public void OnClickYesButton()
    {
        this.OnClickCloseButton();
        if (_onYesClick != null)
        {
            _onYesClick(_yesObject);
        }
    }

    /// <summary>
    /// Same order as the yes handler, using the no callback and _noObject.
    /// </summary>
    public void OnClickNoButton()
    {
        this.OnClickCloseButton();
        if (_onNoClick != null)
        {
            _onNoClick(_noObject);
        }
    }

    /// <summary>
    /// Shows only the close button: yes and no are hidden even though their label texts are still
    /// written. The yes and no callbacks are left untouched.
    /// </summary>
    public ConfirmBox AddMessage(string str, string yes = "Yes", string no = "No", GameDelegate.OnDelegateObject onCloseClick = null, object closeObject = null, string strTitle = null)
    {
        this.messageLabel.GetComponent<Text>().text = str;
        this.titleLabel.GetComponent<Text>().text = strTitle;
        this.EnableBackground();
        this.noButton.SetActive(false);
        this.yesButton.SetActive(false);
        // closeButton may be unassigned in the prefab, so it is only toggled when present.
        if (this.closeButton != null)
        {
            this.closeButton.SetActive(true);
        }
        this._onCloseClick = onCloseClick;
        this._closeObject = closeObject;
        this.yesLabel.GetComponent<Text>().text = yes;
        this.noLabel.GetComponent<Text>().text = no;
        return this;
    }
    /// <summary>
    /// A single yes button with close hidden. The yes callback and object, and the close callback
    /// and object, are replaced; even null overwrites the old ones.
    /// </summary>
    public ConfirmBox AddMessageYes(string str, GameDelegate.OnDelegateObject onYesClick = null, object yesObject = null, string yes = "OK", GameDelegate.OnDelegateObject onCloseClick = null, object closeObject = null, string strTitle = null)
    {
        this.EnableBackground();
        this.messageLabel.GetComponent<Text>().text = str;
        this.titleLabel.GetComponent<Text>().text = strTitle;
        this.noButton.SetActive(false);
        this.yesButton.SetActive(true);
        this.closeButton.SetActive(false);
        this._onYesClick = onYesClick;
        this._onCloseClick = onCloseClick;
        this._yesObject = yesObject;
        this._closeObject = closeObject;
        this.yesLabel.GetComponent<Text>().text = yes;
        return this;
    }
    /// <summary>
    /// Same as AddMessageYes, but the close button stays visible, so the dialog can be dismissed
    /// without the yes callback.
    /// </summary>
    public ConfirmBox AddMessageYesWithClose(string str, GameDelegate.OnDelegateObject onYesClick = null, object yesObject = null, string yes = "OK", GameDelegate.OnDelegateObject onCloseClick = null, object closeObject = null, string strTitle = null)
    {
        this.EnableBackground();
        this.messageLabel.GetComponent<Text>().text = str;
        this.titleLabel.GetComponent<Text>().text = strTitle;
        this.noButton.SetActive(false);
        this.yesButton.SetActive(true);
        this.closeButton.SetActive(true);
        this._onYesClick = onYesClick;
        this._yesObject = yesObject;
        this._onCloseClick = onCloseClick;
        this._closeObject = closeObject;
        this.yesLabel.GetComponent<Text>().text = yes;
        return this;
    }

    /// <summary>
    /// Sets the same buttons and fields as AddMessageYes.
    /// </summary>
    public ConfirmBox AddOkMessage(string str, GameDelegate.OnDelegateObject onYesClick = null, object yesObject = null, string yes = "OK", GameDelegate.OnDelegateObject onCloseClick = null, object closeObject = null, string strTitle = null)
    {
        this.EnableBackground();
        this.messageLabel.GetComponent<Text>().text = str;
        this.titleLabel.GetComponent<Text>().text = strTitle;
        this.noButton.SetActive(false);
        this.yesButton.SetActive(true);
        this.closeButton.SetActive(false);
        this._onYesClick = onYesClick;
        this._yesObject = yesObject;
        this._onCloseClick = onCloseClick;
        this._closeObject = closeObject;
        this.yesLabel.GetComponent<Text>().text = yes;
        return this;
    }


    /// <summary>
    /// Shows both yes and no. The close button appears only when showClose is true and a close
    /// button is assigned. All six callback and object fields are replaced.
    /// </summary>
    public ConfirmBox AddMessageYesNo(string str, GameDelegate.OnDelegateObject onYesClick = null, object yesObject = null, GameDelegate.OnDelegateObject onNoClick = null,
                                object noObject = null, string yes = "Yes", string no = "No", bool showClose = false, GameDelegate.OnDelegateObject onCloseClick = null,
                                object closeObject = null, string strTitle = null)
    {
        this.EnableBackground();
        this.messageLabel.GetComponent<Text>().text = str;
        this.titleLabel.GetComponent<Text>().text = strTitle;
        this.noButton.SetActive(true);
        this.yesButton.SetActive(true);
        if (this.closeButton != null)
        {
            this.closeButton.SetActive(showClose);
        }
        this._onYesClick = onYesClick;
        this._onNoClick = onNoClick;
        this._yesObject = yesObject;
        this._noObject = noObject;
        this._onCloseClick = onCloseClick;
        this._closeObject = closeObject;
        this.yesLabel.GetComponent<Text>().text = yes;
        this.noLabel.GetComponent<Text>().text = no;
        return this;
    }

    /// <summary>
    /// Activates the dark background behind the popup. Every Add variant calls this, so the
    /// background returns even if it was hidden before.
    /// </summary>
    public ConfirmBox EnableBackground()
    {
        this.blackGround.SetActive(true);
        return this;
    }

    /// <summary>
    /// activeInHierarchy is also false when a parent is inactive, so this reports actual
    /// visibility, not just the object's own flag.
    /// </summary>
    public bool IsBackgroundEnable()
    {
        return this.blackGround.activeInHierarchy;
    }
}
