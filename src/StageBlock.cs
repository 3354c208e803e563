using UnityEngine;

public class StageBlock : MonoBehaviour 
{
	public GameObject _LeftJoint;
	public GameObject _RightJoint;

	/// <summary>
	/// A joint that is a GroundBlocks resolves to its end block. Any other object is returned as it
	/// is.
	/// </summary>
	public GameObject LeftJoint
	{
		get
		{
			// Either block or groundblock
			GroundBlocks gBlock = _LeftJoint.GetComponent<GroundBlocks>();

			return (gBlock == null) ? _LeftJoint : gBlock.LeftBlock;
		}
	}

	public GameObject RightJoint
	{
		get
		{
			// Either block or groundblock
			GroundBlocks gBlock = _RightJoint.GetComponent<GroundBlocks>();
			
			return (gBlock == null) ? _RightJoint : gBlock.RightBlock;
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
