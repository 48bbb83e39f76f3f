using UnityEngine;

/// <summary>
/// A single instance that is made on first use when the scene does not hold one; init runs once.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found == null)
                    found = new GameObject(typeof(T).Name).AddComponent<T>();
                found.Register();
            }
            return s_instance;
        }
    }

    void Register()
    {
        if (s_instance == this)
            return;
        s_instance = (T)this;
        init();
    }

    protected virtual void Awake()
    {
        if (s_instance == null)
            Register();
    }

    protected virtual void init()
    {
    }
}
