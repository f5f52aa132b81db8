/*
 * Generic accessor for a per-scene MonoBehaviour singleton. UniqueInstance returns the cached
 * component, otherwise one found in the scene, otherwise a new GameObject named after the type
 * that carries the component.
 */
using UnityEngine;

/// <summary>
/// Mono Singleton 클래스(Scene 이동시 파괴됨)
/// </summary>	
public class MonoSingletonDestroy<T> : MonoBehaviour where T : MonoSingletonDestroy<T>
{
    private static T instance = null;

    public static T UniqueInstance
    {
        get
        {
            // Unity reports a destroyed object as equal to null, so after a scene unload the next
            // access finds or creates a fresh instance.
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

    public virtual void Create()
    {

    }
}
