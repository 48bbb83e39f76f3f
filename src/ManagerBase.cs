using UnityEngine;

/// <summary>
/// A manager of the game: one instance, reached through Instance. InitManager runs on Awake (own setup
/// and save registration), StartManager on Start, when every manager has been set up and loaded.
/// </summary>
public abstract class ManagerBase<T> : MonoBehaviour where T : ManagerBase<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
        InitManager();
    }

    protected virtual void Start()
    {
        StartManager();
    }

    protected virtual void InitManager()
    {
    }

    protected virtual void StartManager()
    {
    }
}
