using UnityEngine;
using UnityEngine.UI;

public class IconEmotion : MonoBehaviour
{
    Animator _Anim;
    Animator Anim
    {
        get
        {
            if (_Anim == null)
            {
                _Anim = GetComponent<Animator>();
            }
            return _Anim;
        }
    }
    // Use this for initialization
    void Start()
    {
        // Plays emote animations at 60% speed.
        Anim.speed = 0.6f;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
