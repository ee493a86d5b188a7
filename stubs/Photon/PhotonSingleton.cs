// Stand-in for the Photon-side singleton base: one component of T, made on first use (a new one
// after the old is destroyed). There is no Photon server; the game's network class works on this
// machine only.
using UnityEngine;

public class PhotonSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)Object.FindObjectOfType(typeof(T));
                if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
