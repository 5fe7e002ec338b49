/// <summary>
/// Holds one shared T, created once by a nested class's static field initializer and returned by
/// Get.
/// </summary>
public class Singleton<T> where T : new()
{
    class SingletonCreator
    {
        internal static readonly T instance = new T();
    }

    public static T Get()
    {
        return SingletonCreator.instance;
    }
}
