using UnityEngine;

public class TestTextMesh : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnDrawGizmos() {
        // Runs whenever the editor draws gizmos, forcing sorting order 6 on this Renderer.
        GetComponent<Renderer>().sortingOrder = 6;
    }
}
