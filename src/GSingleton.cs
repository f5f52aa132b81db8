using UnityEngine;

/// <summary>
/// 주의사항!! 절대로 인스턴스를 new 를 이용하여 생성하지 마세요!
/// (reset을 지원하지 못함)
/// </summary>
public class GSingleton<T> : ResetableClass where T : class, new()
{
    private static T instance = null;

    /// <summary>
    /// The first access creates the instance and registers it with SingletonManager so that Reset
    /// can clear it.
    /// </summary>
    public static T UniqueInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
                // 해당객체를 Reset Register에 등록한다.
                SingletonManager.UniqueInstance.AddResetObject(instance as ResetableClass);
            }
            return instance;
        }
    }

    /// <summary>
    /// Drops only the static reference. The next UniqueInstance access builds a fresh object.
    /// </summary>
    public override void ResetData()
    {
        instance = null;
    }

    public void Create()
    {

    }
}
