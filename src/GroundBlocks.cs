/*
 * Draws an editor preview of a run of ground blocks. Because of ExecuteInEditMode, OnDrawGizmos
 * draws one cube per block along the object's right axis, so the layout shows in the Scene view.
 * The cubes are green for Normal1, yellow for Normal2 and white otherwise, and are wireframe or
 * solid depending on WireFrameGizmo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundBlocks : MonoBehaviour 
{
	public SingleBlock.BlockType type = SingleBlock.BlockType.Normal1;

	public int NumOfBlocks = 1;
	public bool WireFrameGizmo = true;

	private GameObject leftBlock;
	private GameObject rightBlock;

	private float scale = 20f;
	/// <summary>
	/// Width of one block in world units. Each gizmo cube is this wide and deep and twice as tall.
	/// </summary>
	private float length = 4.8f;

	public GameObject LeftBlock
	{
		get
		{
			return leftBlock;
		}
	}
	public GameObject RightBlock
	{
		get
		{
			return rightBlock;
		}
	}

	void setProps(GameObject go, Vector3 scale)
	{
		go.transform.parent = transform;
		go.transform.localScale = scale;

		SingleBlock sBlock = go.GetComponent<SingleBlock>();
		sBlock.type = this.type;
	}

	// Use this for initialization
	void Awake () 
	{
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void drawGroundGizmo(Vector3 position, Vector3 cube)
	{
		if(WireFrameGizmo)
			Gizmos.DrawWireCube(position, cube);
		
		else
			Gizmos.DrawCube(position, cube);
	}

	void OnDrawGizmos()
	{
		// Left Block
		// Right Block

		switch(type)
		{
		case SingleBlock.BlockType.Normal1:
			Gizmos.color = Color.green;
			break;
		
		case SingleBlock.BlockType.Normal2:
			Gizmos.color = Color.yellow;
			break;
		
		case SingleBlock.BlockType.Fill:
		default:
			Gizmos.color = Color.white;
			break;
		}

		drawGroundGizmo(transform.position, new Vector3(length, length * 2, length) );

		// Draws the blocks between the two ends. With NumOfBlocks 4, two middle cubes go at 1 and
		// 2 lengths to the right of the object.
		if(NumOfBlocks > 2)
		{
			int numOfLeftRightBlocks = 2;
			int numOfMiddleBlocks = NumOfBlocks - numOfLeftRightBlocks;

			for(int i = 0; i < numOfMiddleBlocks; i++)
			{
				drawGroundGizmo(transform.position + Vector3.right * length * (i + 1), new Vector3(length, length * 2, length) );
			}
		}

		// The last cube goes NumOfBlocks minus 1 lengths to the right, so for 4 blocks it lands at
		// 3 lengths, just past the middle ones.
		drawGroundGizmo(transform.position + Vector3.right * length * (1 + NumOfBlocks - 2), new Vector3(length, length * 2, length) );
	}
}
