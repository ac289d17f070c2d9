/// <summary>
/// One plain instance per T, made on first access.
/// </summary>
public class Service<T> where T : class, new()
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
