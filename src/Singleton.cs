using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance is the live object of type T: the cached one, else the one
/// found in the loaded scenes, else null. Nothing is ever created here, so callers test for null.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed cache compares equal to null, so it is looked up again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            return instance;
        }
        protected set
        {
            instance = value;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return Instance != null;
        }
    }
}
