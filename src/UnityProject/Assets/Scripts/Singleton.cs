/*
 * Finds the one live T in the scene on first access, under a lock. If several exist it logs an
 * error and returns one of them; if none exists it creates a persistent GameObject with a T.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
	where T : MonoBehaviour
{   
    private static T _instance;

    private static object _lock = new object();

    public static T instance
    {
        get
        {
            lock (_lock)
            {
				if (_instance == null)
				{
					_instance = (T) FindObjectOfType(typeof(T));

					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						Debug.LogError("[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopenning the scene might fix it.");
						return _instance;
					}

					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) " + typeof(T).ToString();

						DontDestroyOnLoad(singleton);
					}
				}

				return _instance;
            }
        }
    }
}
