/*
 * Tutorial target dummy. Its shadow mesh is tinted half-transparent black and copies the main mesh
 * every frame. When its health reports death, it calls onDie and returns itself to the pool.
 */
using UnityEngine;
using TMPro;

public class TUT_Dummy : MonoBehaviour
{
    public MeshFilter meshFilter;
    public MeshFilter shadowFilter;
    public BaseHealth baseHealth;
    public TextMeshPro textHealth;
    public OnDie onDie;

    private void Start()
    {
        MaterialPropertyBlock props = new MaterialPropertyBlock();
        props.SetVector("_Color", new Color(0f, 0f, 0f, 0.5f));
        shadowFilter.GetComponent<MeshRenderer>().SetPropertyBlock(props);
        baseHealth.onDie += Die;
    }

    private void Die()
    {
        onDie?.Invoke();
        SimplePool.Despawn(gameObject);
    }

    private void Update()
    {
        shadowFilter.mesh = meshFilter.mesh;
    }

    public delegate void OnDie();
}
