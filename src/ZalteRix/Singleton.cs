/// <summary>
/// class Singleton
/// 普通サブジェクトの単体バターン
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T s_instance = null;
    public Singleton()
    {
    }
    /// <summary>
    /// Created with new T() on the first read and reused by every later read; T must have a public
    /// parameterless constructor.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new T();
            }
            return s_instance;
        }
    }
}
