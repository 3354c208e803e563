/*
 * Draws an immediate-mode GUI that creates avatar parts one at a time as children of this object,
 * then gives them Animators that share one controller. Buttons unlock in a fixed order: the head
 * comes first, the body and right arm need a head, the leg needs a body, and the hair needs a leg.
 * Each button disappears once its part exists. The private fields hold the spawned instances and
 * decide which buttons show and which parts get animated.
 */
using UnityEngine;

public class AvatarCreator : MonoBehaviour 
{
	public GameObject Body;
	public GameObject RightArm;
	public GameObject Head;
	public GameObject Hair;
	public GameObject Leg;
	
	public RuntimeAnimatorController AnimationControl;
	
	/// <summary>
	/// These are the spawned instances, separate from the public prefabs above, and each stays null
	/// until its button is clicked.
	/// </summary>
	private GameObject body;
	private GameObject rightarm;
	private GameObject head;
	private GameObject hair;
	private GameObject leg;
	
	void OnGUI()
    {
		if(body == null && head != null)
		{
			if(GUI.Button(new Rect(5, 5, 200, 40), "Create Body"))
			{
				body = Object.Instantiate(Body, Vector3.zero, Quaternion.identity) as GameObject;
				body.transform.parent = transform;
			}
		}
		if(rightarm == null && head != null)
		{
			if(GUI.Button(new Rect(5, 205, 200, 40), "Create Right Arm"))
			{
				rightarm = Object.Instantiate(RightArm, Vector3.zero, Quaternion.identity) as GameObject;
				rightarm.transform.parent = transform;
			}
		}
	
		
		if(head == null)
		{
			if(GUI.Button(new Rect(5, 55, 200, 40), "Create Head"))
			{
				head = Object.Instantiate(Head, Vector3.zero, Quaternion.identity) as GameObject;
				head.transform.parent = transform;
			}
		}
		if(hair == null && leg != null)
		{
			if(GUI.Button(new Rect(5, 105, 200, 40), "Create Hair"))
			{
				hair = Object.Instantiate(Hair, Vector3.zero, Quaternion.identity) as GameObject;
				hair.transform.parent = transform;
			}
		}
		
		if(leg == null && body != null)
		{
			if(GUI.Button(new Rect(5, 155, 200, 40), "Create Leg"))
			{
				leg = Object.Instantiate(Leg, Vector3.zero, Quaternion.identity) as GameObject;
				leg.transform.parent = transform;
			}
		}
		
		if(GUI.Button(new Rect(5, 255, 200, 40), "Add move"))
			{
				AddAnimator(body);
				AddAnimator(head);
				AddAnimator(rightarm);
				AddAnimator(leg);
				AddAnimator(hair);
				// AddAnimator has already run, so each existing part has an Animator; the body and
				// the arm reuse the head's avatar.
				if(body != null && head != null)
					body.GetComponent<Animator>().avatar = head.GetComponent<Animator>().avatar;
				if(rightarm != null && head != null)
					rightarm.GetComponent<Animator>().avatar = head.GetComponent<Animator>().avatar;
			}
	}
	
	void AddAnimator(GameObject go)
	{
		if(go == null)
		return;
		
		if(go.GetComponent<Animator>() == null)
			go.AddComponent<Animator>();
		
		go.GetComponent<Animator>().runtimeAnimatorController = AnimationControl;
	}
}
