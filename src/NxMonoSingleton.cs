using UnityEngine;

/// <summary>
/// Lazy singleton of the online framework: it finds an existing T or else creates a persistent
/// GameObject for it, then runs Init once.
/// </summary>
public abstract class NxMonoSingleton<T> : MonoBehaviour where T : NxMonoSingleton<T>
{
	private static T m_Instance;
	public static T instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					m_Instance = new GameObject("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
					DontDestroyOnLoad(m_Instance);
				}
				m_Instance.Init();
			}
			return m_Instance;
		}
	}

	public virtual void Init()
	{
	}
}
