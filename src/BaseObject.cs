/*
 * Lets other code or UI events hide its GameObject through Disable; Start and Update are empty.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
