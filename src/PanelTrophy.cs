using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reloads the trophy count each time it is shown.
/// </summary>
public class PanelTrophy : MonoBehaviour
{
    [SerializeField] Text textTrophy;

    private void OnEnable()
    {
        RefreshTrophy();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void RefreshTrophy()
    {
        int userTrophy = DataManager.GetUserTrophy();
        if(textTrophy!=null)
        {
            textTrophy.text = userTrophy + "";
        }
    }
}
