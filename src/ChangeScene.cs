using UnityEngine;

public class ChangeScene : MonoBehaviour
{
    public string SceneName;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneName);
        // The load takes effect next frame, and hiding the button blocks repeat clicks meanwhile.
        gameObject.SetActive(false);
    }
}
