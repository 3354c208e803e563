/*
 * Holds an inspector-editable list of joint and parent object pairs; Start sets the list to null,
 * so it holds nothing once the component starts.
 */
using UnityEngine;

public class PhysicsManager : MonoBehaviour
{
	public PhysicsManager()
	{
	}

	[System.Serializable]
	public class ConnectBone
	{
		public GameObject joint;
		public GameObject parent;

		public ConnectBone(GameObject joint = null, GameObject parent = null)
		{
			this.joint = joint;
			this.parent = parent;
		}
	}
	public ConnectBone[] connect_bone_list;

	public void Start()
	{
		connect_bone_list = null;
	}
}
