using UnityEngine;

/// <summary>
/// Mono Singleton 클래스(Scene 이동시 파괴되지 않는다)
/// </summary>	
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance = null;

    /// <summary>
    /// Reuses a component already in the scene. Otherwise it creates a GameObject named after the
    /// type and carrying that component.
    /// </summary>
    public static T UniqueInstance 
    { 
        get 
        { 
            if (instance == null) 
            { 
                instance = FindObjectOfType(typeof(T)) as T; 
                if (instance == null) 
                { 
                    GameObject go = new GameObject(typeof(T).ToString(), typeof(T));
                    instance = go.GetComponent<T>(); 
                } 
            } 
            return instance; 
        }  
    }

    /// <summary>
    /// Keeps the object alive across scene loads. A subclass with an Awake of its own replaces this
    /// one.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public virtual void Create()
    {

    }
}
