using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour yet; only its component slot exists.
/// </summary>
public class PvP_PanelScoreController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
