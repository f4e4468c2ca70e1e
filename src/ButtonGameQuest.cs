using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quest button that only shows a "Coming soon!" message box when clicked.
/// </summary>
public class ButtonGameQuest : MonoBehaviour
{
    [SerializeField] private Button buttonQuest;

    // Use this for initialization
    private void Awake()
    {
        buttonQuest.onClick.AddListener(OnClickButtonQuest);
    }

    private void OnClickButtonQuest()
    {
        ConfirmBox.Init().AddOkMessage("Coming soon!");
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
