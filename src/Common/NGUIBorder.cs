/*
 * Sizes a border strip and its icon in Awake. The border is 55 wide on screens up to 800 by 480 or
 * exactly 1196 wide, otherwise 88. The icon takes 80% of that width, with an x offset of half the
 * rest, negated for any object not named NGUI_LeftBorder.
 */
using UnityEngine;

namespace Common
{
	public class NGUIBorder : MonoBehaviour
	{
		// Use this for initialization
		void Awake()
		{
			Debug.Log("NGUI_Border: " + gameObject.name);
			bool isLeft = gameObject.name == "NGUI_LeftBorder" ? true : false;
			int borderWidth = 0;
			if ((Screen.height <= 480 && Screen.width <= 800) || Screen.width == 1196)
			{
				borderWidth = 55;
			}
			else
			{
				borderWidth = 88;
			}

			UISprite borderSprite = transform.FindChild("Border").GetComponent<UISprite>();
			borderSprite.width = borderWidth;

			float trueIconScale = 0.8f;

			Transform icon = transform.FindChild("Icon");
			Vector3 iconPos = icon.localPosition;
			// For width 88: (int)(88 × 0.2 / 2) = 8, and the sprite below becomes (int)(88 × 0.8)
			// = 70.
			iconPos.x = (int)(borderWidth * (1f - trueIconScale) / 2f);
			if (!isLeft)
			{
				iconPos.x = -iconPos.x;
			}
			icon.localPosition = iconPos;

			UISprite iconSprite = icon.FindChild("Sprite").GetComponent<UISprite>();
			int spriteSize = (int)(borderWidth * trueIconScale);
			iconSprite.width = spriteSize;
			iconSprite.height = spriteSize;
		}
	}
}
