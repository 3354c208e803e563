// Stand-in for UnityEngine's script attributes: markers only, except RequireComponent,
// whose types AddComponent adds first.
using System;

namespace UnityEngine
{
	public class AddComponentMenuAttribute : Attribute
	{
		public AddComponentMenuAttribute(string menuName) { }
	}

	public class ContextMenuAttribute : Attribute
	{
		public ContextMenuAttribute(string itemName) { }
	}

	public class ExecuteInEditModeAttribute : Attribute { }

	public class HideInInspectorAttribute : Attribute { }

	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// Unity keeps min and max as fields, but this stub drops both.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute
	{
		internal Type m_Type0;

		public RequireComponentAttribute(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
