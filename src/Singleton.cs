/*
 * MonoBehaviour singleton: the first instance to wake becomes Instance, later ones destroy their
 * own game object, and the instance clears itself when destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T:Singleton<T> {
    protected static T s_Instance;
    public static T Instance {
        get
        {
            return s_Instance;
        }
    }

    protected virtual void Awake () {
        // Casting to object compares the reference only, bypassing Unity's overloaded null check.
        if ((object)s_Instance != null) {
            GameObject.Destroy (gameObject);
            return;
        }
        s_Instance = (T)this;
    }

    protected virtual void OnDestroy () {
        if (s_Instance.Equals (this))
            s_Instance = null;
    }

    public static bool IsInitialied {
        get {
            return s_Instance != null;
        }
    }

}
