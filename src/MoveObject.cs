using UnityEngine;

public class MoveObject : MonoBehaviour {
  Vector3 firstForce = new Vector3(300, 100f);
  int gravityFrame = 0;
  float moveSpeed = 1f;
  bool moveflag = true;

	// Use this for initialization
	void Start () {
    // The launch strength is randomised per instance, so a force of (300, 100) becomes somewhere
    // between (900, 300) and (1200, 400).
    moveSpeed = UnityEngine.Random.Range (3f, 4f);
    this.transform.rigidbody.AddForce(firstForce * moveSpeed);
	}
	
	// Update is called once per frame
	void Update () {
	}

  /// <summary>
  /// 当たり判定
  /// </summary>
  /// <param name="other"></param>
  void OnCollisionEnter(Collision other) 
  {
  }
}
