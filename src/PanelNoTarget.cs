using UnityEngine;

/// <summary>
/// Empty behaviour; it only marks its GameObject.
/// </summary>
public class PanelNoTarget : MonoBehaviour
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
