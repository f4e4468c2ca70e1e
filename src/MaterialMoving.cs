/*
 * Scrolls the texture of this object's Image material each frame by speed times frame time,
 * starting from the material's existing offset.
 */
using UnityEngine;
using UnityEngine.UI;
public class MaterialMoving : MonoBehaviour
{
    public Vector2 speed;
    private Vector2 offset;
    private Material mat;

    void Start()
    {
        mat = GetComponent<Image>().material;
        offset = mat.mainTextureOffset;
    }
    void Update()
    {
        offset = offset + speed * Time.deltaTime;
        mat.mainTextureOffset = offset;
    }
}
