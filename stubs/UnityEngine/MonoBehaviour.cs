// Stand-in for UnityEngine's MonoBehaviour: the base of every script. Its magic methods (Awake, Start,
// Update, ...) are found by reflection and run by EngineCore; coroutines and Invoke run on the frame clock
// (Coroutines.cs).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartNamed(methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartNamed(methodName, value, true);
		}

		Coroutine StartNamed(string methodName, object value, bool hasValue)
		{
			MethodInfo method = Messages.FindMethod(GetType(), methodName, hasValue ? value : null, hasValue);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { value } : new object[0]) as IEnumerator;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutines.Stop(this, methodName, null, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Coroutines.Stop(this, null, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Coroutines.Stop(this, null, null, routine);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Coroutines.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Coroutines.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Coroutines.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Coroutines.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Coroutines.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Coroutines.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
