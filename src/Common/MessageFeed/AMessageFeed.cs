/*
 * Base for components that report whether a message exists and return one.
 */
using UnityEngine;

namespace Common.MessageFeed
{
	public abstract class AMessageFeed : MonoBehaviour
	{
		public abstract bool HasMessage();
		public abstract string GetMessage();
	}
}
