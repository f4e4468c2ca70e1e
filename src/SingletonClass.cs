/// <summary>
/// Plain class singleton: one shared instance of T, made on first access.
/// </summary>
public class SingletonClass<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }
}
