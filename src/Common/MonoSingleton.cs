using UnityEngine;

namespace Common
{
	/// <summary>
	/// Lazy singleton: it finds an existing T or else creates a persistent GameObject for it. Init
	/// runs once each time the instance is resolved.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T m_Instance;
		public static T instance
		{
			get
			{
				if (m_Instance == null)
				{
					// Find an already existing instance
					m_Instance = FindObjectOfType(typeof(T)) as T;

					// If no instance found, we create a new gameobject on the fly
					if (m_Instance == null)
					{
						m_Instance = new GameObject("Temp Instance of " + typeof(T).ToString(),
							typeof(T)).GetComponent<T>();
						DontDestroyOnLoad(m_Instance);

						if (m_Instance == null)
						{
							Debug.LogError("Problem during the creation of " + typeof(T).ToString());
						}
					}
					m_Instance.Init();
				}
				return m_Instance;
			}
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Init()
		{
		}

		/// <summary>
		/// Clears the cached instance so the next access searches again instead of returning a
		/// destroyed object.
		/// </summary>
		protected void ForceReset()
		{
			Debug.Log("ASKED FOR FORCE RESET !");
			m_Instance = null;
		}
	}
}
