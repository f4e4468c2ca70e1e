/*
 * Sets this GameObject's Renderer sorting layer name and order from inspector fields in Awake.
 */
using System;
using UnityEngine;

public class CustomLayer : MonoBehaviour
{
    public String LayerName;
    public int LayerOrder;
    
    // Use this for initialization
    void Awake()
    {
        gameObject.GetComponent<Renderer>().sortingLayerName = LayerName;
        gameObject.GetComponent<Renderer>().sortingOrder = LayerOrder;
    }
}
