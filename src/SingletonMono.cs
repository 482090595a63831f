using UnityEngine;

/// <summary>
/// One live instance per type, reached through the static instance; a subclass with its own Awake
/// hides this one, so the instance is then found in the scene when first asked for.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }
}
