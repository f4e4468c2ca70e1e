using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it has no effect from this class.
/// </summary>
public class TestingShadowAll : MonoBehaviour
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
