/// <summary>
/// Lazy singleton base: the one instance of T is created on the first read of Instance.
/// </summary>
public class TSingleton<T> where T : new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
