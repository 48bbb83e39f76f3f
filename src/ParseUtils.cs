using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Judges a server task that a coroutine has waited on until it completed or its timeout passed.
/// </summary>
public static class ParseUtils
{
    /// <summary>True when the task completed and succeeded; otherwise logs why (name: the request) and false.</summary>
    public static bool CheckTaskSuccess(string name, Task task, Timeout timeout)
    {
        if (!task.IsCompleted)
        {
            Debug.LogWarning("[" + name + "] no answer before the timeout");
            return false;
        }

        if (task.IsFaulted || task.IsCanceled)
        {
            Debug.LogWarning("[" + name + "] failed: " + (task.IsFaulted ? task.Exception.InnerException.Message : "canceled"));
            return false;
        }

        return true;
    }
}
