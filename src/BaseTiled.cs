using UnityEngine;


public class BaseTiled : MonoBehaviour
{
    /// <summary>
    /// Grid position of the tile.
    /// </summary>
    public Vector2 pos;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
