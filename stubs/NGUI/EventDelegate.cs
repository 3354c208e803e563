// Stand-in for NGUI's EventDelegate: a callback kept in a List<EventDelegate> (onClick, onChange, onFinished ...),
// either a C# delegate or a target MonoBehaviour plus a method name (as prefab descriptions write it), called by
// reflection (any access level, declared in the class or its bases).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Public so that prefab descriptions can set them by reflection.
	public MonoBehaviour target;
	public string methodName;
	public bool oneShot = false;

	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid
	{
		get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); }
	}

	/// <summary>
	/// Calls the delegate, or the named method on the target. Returns false when there was nothing to call.
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;

		MethodInfo method = FindMethod(target.GetType(), methodName);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
			return false;
		}
		try
		{
			method.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			// Rethrow what the method threw, not the reflection wrapper.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
			if (m != null) return m;
		}
		return null;
	}

	bool Matches(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	/// <summary>
	/// Runs every delegate of the list in order; one-shot delegates are removed after they ran. Callbacks may change
	/// the list while it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		int i = 0;
		while (i < list.Count)
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				// The callback removed or replaced this entry: carry on with what is now at i.
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.isValid) return true;
		}
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// <summary>
	/// Appends the callback unless the same delegate is already in the list.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("EventDelegate.Add: the list is null");
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Matches(callback)) return existing;
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	/// <summary>
	/// Replaces the list's contents with the callback.
	/// </summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
