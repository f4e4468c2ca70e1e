using UnityEngine;

/// <summary>
/// Destroys its own object on the first frame, so it never stays in a running scene.
/// </summary>
public class ApplyData : MonoBehaviour
{
    public TestingDataCreator data;

    // Start is called before the first frame update
    void Start()
    {
        DestroyImmediate(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Apply()
    {
    }
}
