using UnityEngine;
using UnityEngine.EventSystems;

public class DemoFingerID : MonoBehaviour
{

    public GameObject[] fingerObjs;
    int lastFingerId = -1;
    public bool isMoving;
    // Use this for initialization
    void Start ()
    {
      
    }

    // Update is called once per frame
    void Update ()
    {
#if !UNITY_EDITOR
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touches.Length; i++) {
                if (Input.touches [i].phase == TouchPhase.Began) {
                    fingerObjs [i].SetActive (true);
                    fingerObjs [i].GetComponentInChildren<TextMesh> ().text = Input.touches [i].fingerId + ":" + Input.touches [i].phase.ToString ();
                    if (EventSystem.current.IsPointerOverGameObject (Input.touches [i].fingerId)) {
                        fingerObjs [i].GetComponent<SpriteRenderer> ().color = Color.red;
                    } else {
                        fingerObjs [i].GetComponent<SpriteRenderer> ().color = Color.white;
                    }
                    Vector3 worldPosition = Camera.main.ScreenToWorldPoint ((Vector3)Input.touches [i].position);
                    worldPosition.z = 0;
                    fingerObjs [i].transform.position = worldPosition;


                }
            }
            for (int i = Input.touches.Length; i < fingerObjs.Length; i++) {

                fingerObjs[i].SetActive (false);
            }
          
        }

#endif
    }
}
