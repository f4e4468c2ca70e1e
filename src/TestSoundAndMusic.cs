using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it adds no sound or music handling.
/// </summary>
public class TestSoundAndMusic : MonoBehaviour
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
