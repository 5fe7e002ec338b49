/*
 * Gives each subclass T one static instance: Awake stores the newest awakened object, Instance
 * falls back to a scene search when unset, and Destroy removes the instance's GameObject and
 * clears the reference.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null) m_Instance = FindObjectOfType<T>();
            return m_Instance;
        }
    }

    protected virtual void Awake()
    {
        m_Instance = this as T;
    }

    public static T Get()
    {
        return Instance;
    }

    public static void Destroy()
    {
        if (m_Instance != null)
        {
            Destroy(m_Instance.gameObject);
            m_Instance = null;
        }
    }
}
