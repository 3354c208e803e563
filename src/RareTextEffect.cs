/*
 * Shows a rarity banner over a given parent. Show instantiates the RareTxt prefab from Resources,
 * turns on one of four images by rarity tier, parents the banner and plays its alpha tween. When
 * the tween finishes it calls onFinished, which destroys the banner. Callers get the component
 * back and may hide it early.
 */
using UnityEngine;

#pragma warning disable 0168

public class RareTextEffect : MonoBehaviour 
{
	/// <summary>
	/// Order matters: GachaMovie2 casts a card's integer rare straight to this enum, so 0 is Common
	/// and 8 is Legend.
	/// </summary>
	public enum Rare
	{
		Common,
		CommonPlus,
		UnCommon,
		UnCommonPlus,
		Rare,
		RarePlus,
		SuperRare,
		SuperRarePlus,
		Legend,
	}

	private const string PrefabPath = "Prefabs/RareTxt";

	public GameObject GetImage;
	public GameObject RareImage;
	public GameObject SuperRareImage;
	public GameObject HyperRareImage;

	public TweenAlpha Alpha;

	public Vector3 SetPosition{ set { gameObject.transform.localPosition = value; } }

	public static RareTextEffect Show( RareTextEffect.Rare rare, GameObject parent )
	{
		GameObject banner = null;

		if (banner == null)
		{
			banner = Instantiate( Resources.Load( PrefabPath ) ) as GameObject;
		}

		if (banner != null)
		{
			RareTextEffect rt = banner.GetComponent<RareTextEffect>();

			// There are four tiers. Common through UnCommonPlus show GetImage, Rare shows
			// RareImage, RarePlus shows SuperRareImage, and SuperRare and above show
			// HyperRareImage. A value outside the enum leaves the prefab's own image states.
			switch( rare )
			{
				case RareTextEffect.Rare.Common:
				case RareTextEffect.Rare.CommonPlus:
				case RareTextEffect.Rare.UnCommon:
				case RareTextEffect.Rare.UnCommonPlus:
					rt.GetImage.SetActive(true);
					rt.RareImage.SetActive(false);
					rt.SuperRareImage.SetActive(false);
					rt.HyperRareImage.SetActive(false);
					break;
				case RareTextEffect.Rare.Rare:
					rt.GetImage.SetActive(false);
					rt.RareImage.SetActive(true);
					rt.SuperRareImage.SetActive(false);
					rt.HyperRareImage.SetActive(false);
					break;
				case RareTextEffect.Rare.RarePlus:
					rt.GetImage.SetActive(false);
					rt.RareImage.SetActive(false);
					rt.SuperRareImage.SetActive(true);
					rt.HyperRareImage.SetActive(false);
					break;
				case RareTextEffect.Rare.SuperRare:
				case RareTextEffect.Rare.SuperRarePlus:
				case RareTextEffect.Rare.Legend:
					rt.GetImage.SetActive(false);
					rt.RareImage.SetActive(false);
					rt.SuperRareImage.SetActive(false);
					rt.HyperRareImage.SetActive(true);
					break;
			}
			
			DebugHelper.Log(banner);
			DebugHelper.Log(parent);
			
			Common.PrefabController.SetParent(banner, parent.gameObject);
			// The delegate names onFinished by string, so renaming that method breaks the cleanup
			// without a compile error.
			EventDelegate ed = new EventDelegate(rt, "onFinished");
			rt.Alpha.onFinished.Add(ed);
			rt.Alpha.PlayForward();
			return rt;
		}
		return null;
	}

	public void onFinished()
	{
		if (gameObject != null) 
		{
			DestroyObject(gameObject);
		}
	}
}
