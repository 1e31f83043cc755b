// Stand-in for iOS Native's ISN_Singleton (the iPhone store plug-in, not rebuilt): one shared instance per type.
public class ISN_Singleton<T> where T : new()
{
    static T _instance;

    public static T Instance
    {
        get { return _instance == null ? (_instance = new T()) : _instance; }
    }

    public static T instance
    {
        get { return Instance; }
    }
}
