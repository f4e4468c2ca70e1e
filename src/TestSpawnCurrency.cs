using UnityEngine;

public class TestSpawnCurrency : MonoBehaviour
{
    public GameObject objectTarget;
    public GameObject objectStart;
    public int amount;
    public Sprite sprite;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Spawn()
    {
        // The scene is searched on every call, and the call throws if no SpawnCurrrency exists.
        SpawnCurrrency spawn = FindObjectOfType<SpawnCurrrency>();
        spawn.Spawn(sprite, objectStart.transform.position, objectTarget.transform.position, amount);
    }
}
