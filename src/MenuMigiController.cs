/*
 * Periodically slides an image in from a random screen edge. Update calls CreateMigi every
 * createTimer seconds. The coroutine first plays the current image's tween in reverse, with
 * OnReverseFinish destroying it. After one second it spawns a new image only if the old one is
 * gone.
 */
using UnityEngine;
using System.Collections;
using Common;

public class MenuMigiController : MonoSingleton<MenuMigiController>
{
	public GameObject MigiObjectParent;
	public GameObject MigiPrefab;
	public UIAnchor anchor;

	int Pattern;
	float zRot;
	GameObject MigiImage;
	public float moveSpeed = 0.01f;
	public float createTimer = 5.0f;

	void Start()
	{
		Pattern = Random.Range(0, 4); // 0 bottom, 1 right, 2 top, 3 left
	}

	private bool createFlag;
	private float createFrame;
	private TweenPosition twp;

	void Update()
	{
		createFrame += Time.deltaTime;
		if(createFrame >= createTimer)
		{
			CreateMigi();
			createFrame = 0f;
		}
	}

	void OnDestroy()
	{
		this.MigiObjectParent = null;
		this.MigiPrefab = null;
		this.anchor = null;
		this.MigiImage = null;

		// シングルトンとして保持している参照を破棄する
		this.ForceReset();
	}

	public void CreateMigi()
	{
		StartCoroutine(IECreateMigi());
	}

	private void OnReverseFinish()
	{
		Destroy(MigiImage);
		MigiImage = null;
		createFlag = false;
	}

	IEnumerator IECreateMigi()
	{
		if(MigiImage != null)
		{
			// If the reverse tween takes more than a second, MigiImage is still set at the check
			// below and no new image appears this cycle.
			EventDelegate reverseFinished = new EventDelegate(this, "OnReverseFinish");
			if(twp != null)
			{
				twp.onFinished.Add(reverseFinished);
				twp.PlayReverse();
			}
		}

		float x = 0f;
		float y = 0f;
		float z = 0f;

		yield return new WaitForSeconds(1.0f);
		if(MigiImage == null)
		{
			MigiImage = Instantiate(MigiPrefab) as GameObject;
			Pattern = Random.Range(0, 4); // 0 bottom, 1 right, 2 top, 3 left

			MigiImage.transform.parent = MigiObjectParent.transform;
			// Parks the new image far away until the tween sets its position.
			MigiImage.transform.localPosition = new Vector3(-2000, 2000);
			MigiImage.transform.localScale = Vector3.one;

			twp = MigiImage.AddComponent<TweenPosition>();
			switch(Pattern)
			{
			case 0:
				anchor.side = UIAnchor.Side.Bottom;
				// Integer Random.Range excludes the top value; on a 1280-wide screen x runs from
				// -640 to 639.
				x = Random.Range(-Screen.width / 2, Screen.width / 2);
				y = 0;
				z = 0;
				twp.from = new Vector3(x, -180);
				twp.to = new Vector3(x, 40);
				break;
			// Right edge: rotated 90 degrees and moved from x 180 to -40 at a random height; the
			// other cases follow the same pattern for their own edge.
			case 1:
				anchor.side = UIAnchor.Side.Right;
				x = 0;
				y = Random.Range(-Screen.height / 2, Screen.height / 2);
				z = 90f;
				twp.from = new Vector3(180f, y);
				twp.to = new Vector3(-40f, y);
				break;
			case 2:
				anchor.side = UIAnchor.Side.Top;
				x = Random.Range(-Screen.width / 2, Screen.width / 2);
				y = 0;
				z = 180f;
				twp.from = new Vector3(x, 180);
				twp.to = new Vector3(x, -40);
				break;
			case 3:
				anchor.side = UIAnchor.Side.Left;
				x = 0;
				y = Random.Range(-Screen.height / 2, Screen.height / 2);
				z = 270f;
				twp.from = new Vector3(-180f, y);
				twp.to = new Vector3(40f, y);
				break;
			}
			MigiImage.transform.localEulerAngles = new Vector3(0, 0, z);
			twp.PlayForward();
		}
	}
}
