using UnityEngine;

public class TestLayerMask : MonoBehaviour
{
    public LayerMask layerMask;
    // Start is called before the first frame update


    void Start()
    {
        // This overrides any Inspector value with a mask of layer 12 only.
        layerMask = 1 << 12;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
