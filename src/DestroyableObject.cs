using UnityEngine;

public class DestroyableObject : MonoBehaviour
{
    public GameObject destroyEffect;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The object is spawned as an effect and hidden only when an effect is set; without one
    /// nothing happens.
    /// </summary>
    public void DestroyObject () {
        if (destroyEffect != null) {
            SimplePool.Spawn(destroyEffect, transform.position, Quaternion.identity);
            gameObject.SetActive(false);
        }
    }
}
