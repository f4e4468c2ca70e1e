using UnityEngine;

/// <summary>
/// Data table singleton: Instance is the loaded asset of type T (the tables are loaded through
/// GameDB).
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                T[] assets = Resources.FindObjectsOfTypeAll<T>();
                if (assets.Length > 0)
                    _instance = assets[0];
            }
            return _instance;
        }
    }
}
