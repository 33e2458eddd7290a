/*
 * Lazy singleton: the first instance access finds a scene object of type T and caches it.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    protected static T _instance;

    public static T instance {
        get {
            if (_instance == null) {
                _instance = (T)FindObjectOfType(typeof(T));
            }

            return _instance;
        }
    }
}
