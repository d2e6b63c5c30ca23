using UnityEngine;

namespace Mivarel
{
    /// <summary>
    /// One object of type T: the scene's, else a new one kept across scenes.
    /// </summary>
    public class GenericMonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
    }

    public enum FileType
    {
        JSON, Bundle
    }
}
