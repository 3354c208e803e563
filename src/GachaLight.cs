using UnityEngine;

/// <summary>
/// A light ball for one drawn card that drifts upward while isMoveFlag is set.
/// </summary>
public class GachaLight : MonoBehaviour 
{
	public int id;
	public bool isMoveFlag;
	public float moveSpeed = 1f;

	void Start () 
	{
	
	}

	public void SetMaterial( Material mat )
	{
		GetComponent<ParticleSystem>().renderer.material = mat;
	}

	/// <summary>
	/// With single set the ball is centered; otherwise ids 0-9 go to three columns at x -90, 0 and
	/// 90, with 9 centered; other ids keep their position.
	/// </summary>
	public void SetPosition( int id, bool single )
	{
		if( single )
		{
			transform.localPosition = new Vector3(0,85f,0);
		}
		else
		{
			switch( id )
			{
				case 0:
				case 3:
				case 6:
					 transform.localPosition = new Vector3(-90f,85f,0);
					break;
				case 1:	// 1枚の時中央にくるように修正
				case 4:
				case 7:
				// 添付資料のレイアウト通りに配置されるように修正
				case 9:
					transform.localPosition = new Vector3(0f,85f,0);
					break;
				case 2:
				case 5:
				case 8:
					 transform.localPosition = new Vector3(90f,85f,0);
					break;
			}
		}
	}

	void Update ()
	{
		if( isMoveFlag )
		{
			// Force scales with frame time so the drift rate does not depend on frame rate.
			rigidbody.AddForce( Vector3.up * moveSpeed * Time.deltaTime );
		}
	}
}
