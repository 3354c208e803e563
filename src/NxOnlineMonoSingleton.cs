using UnityEngine;

/// <summary>
/// Singleton base of the online framework's scene components. Init runs as soon as the component
/// comes alive, since the constants it fills are read statically and nobody asks for the instance.
/// </summary>
public abstract class NxOnlineMonoSingleton<T> : MonoBehaviour where T : NxOnlineMonoSingleton<T>
{
	private static T m_Instance;
	public static T instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance != null)
				{
					m_Instance.Init();
				}
			}
			return m_Instance;
		}
	}

	protected virtual void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this as T;
		}
		Init();
	}

	public virtual void Init()
	{
	}
}
