using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clan panel with no behaviour yet.
/// </summary>
public class PanelClanController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
