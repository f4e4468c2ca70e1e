using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen wait message. Made from the PathPrefabs.WAITING_BOX prefab on first use; it belongs
/// to the scene, so the next scene load removes it.
/// </summary>
public class WaitingBox : MonoBehaviour
{
    [SerializeField] private Text textMessage;
    private static WaitingBox instance;

    public static WaitingBox Setup()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<GameObject>(PathPrefabs.WAITING_BOX)).GetComponent<WaitingBox>();
        }
        return instance;
    }

    public void ShowWaiting(string message)
    {
        textMessage.text = message;
        gameObject.SetActive(true);
    }
}
