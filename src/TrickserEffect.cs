using UnityEngine;

public class TrickserEffect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns the object to the pool whenever it is disabled.
    /// </summary>
    private void OnDisable()
    {
        SimplePool.Despawn(gameObject);
    }
}
