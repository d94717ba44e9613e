using UnityEngine;

/// <summary>
/// One instance of T for the whole run. An instance that wakes registers itself and is kept over
/// scene loads; Instance gives it, or makes one on a new GameObject when there is none. IsAlive is
/// false once that instance is destroyed or the application quits.
/// </summary>
public class SingletonComponent<T> : MonoBehaviour where T : SingletonComponent<T>
{
    private static T s_Instance;
    private static bool s_Quitting;

    public static T Instance
    {
        get
        {
            if (s_Instance == null && !s_Quitting)
            {
                // AddComponent runs Awake at once, which registers the new instance.
                new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return s_Instance;
        }
    }

    public static bool IsAlive
    {
        get
        {
            return s_Instance != null && !s_Quitting;
        }
    }

    protected virtual void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            // A second one: the first stays.
            Destroy(this);
            return;
        }
        s_Instance = (T)this;
        s_Quitting = false;
        DontDestroyOnLoad(gameObject);
    }

    protected virtual void OnApplicationQuit()
    {
        s_Quitting = true;
    }

    protected virtual void OnDestroy()
    {
        if ((object)s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
