/*
 * A test picker for bot prefabs. Start fills the Dropdown with each prefab's name in array order,
 * so the selected index maps straight into bots. OnReloadClick spawns the chosen bot at the
 * origin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BOTTest : MonoBehaviour
{
    public Dropdown dropdown;
    public GameObject[] bots;
    private GameObject thing;

    // Start is called before the first frame update
    void Start()
    {
        List<Dropdown.OptionData> listData = new List<Dropdown.OptionData>();
        foreach (var item in bots)
        {
            Dropdown.OptionData data = new Dropdown.OptionData();
            data.text = item.name;
            listData.Add(data);
        }
        dropdown.options = listData;
        dropdown.RefreshShownValue();
    }

    public void OnReloadClick()
    {
        GameObject prefabBot = bots[dropdown.value];
        // Only one bot lives at a time: the one spawned before is destroyed first.
        if (thing != null)
        {
            Destroy(thing);
        }
        thing = GameObject.Instantiate(prefabBot, Vector3.zero, Quaternion.identity);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
