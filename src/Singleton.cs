using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the object of type T (or a subclass) found in the scene, cached until
/// it is destroyed. It does not rely on Awake, so subclasses may declare their own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}
