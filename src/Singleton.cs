/*
 * Lazily finds the scene's T with FindObjectOfType on first access and caches it; while none
 * exists, Instance stays null and the search repeats on every access.
 */
using UnityEngine;
using DG.Tweening;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }
}
