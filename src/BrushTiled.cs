using System;
using UnityEngine;

public class BrushTiled : MonoBehaviour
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
    /// While the player is inside the bush its sprite is shown at half alpha.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag.Equals("Player")) {
            Color color = Color.white;
            color.a = 0.5f;
            GetComponent<SpriteRenderer>().color = color;
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (collision.tag.Equals("Player")) {
            GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
}
