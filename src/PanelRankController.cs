using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rank tab placeholder, shown and hidden by the menu toggle.
/// </summary>
public class PanelRankController : MonoBehaviour
{

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

}
