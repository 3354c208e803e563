/*
 * Shows one frame on screen: assigning a BaseFrame loads its right, left and background textures
 * and copies its text into the label.
 */
using UnityEngine;

public class Frame : MonoBehaviour
{

	public UITexture RightImage;
	public UITexture LeftImage;
	public UITexture BGImage;
	public UILabel TextLable;

	private BaseFrame frame;

	/// <summary>
	/// Gets or sets the base frame.
	/// </summary>
	/// <value>The base frame.</value>
	public BaseFrame BaseFrame
	{
		get
		{
			return frame;
		}
		set
		{
			// The value must be non-null, since every branch below reads its fields.
			frame = value;
			// Each image comes from the tutorial texture folder only when its name equals one
			// listed name, and from the game folder otherwise. The load path is the folder plus
			// the stored name.
			if(frame.rightImagePath == "storych0102")
			{
				RightImage.mainTexture = AssetLoader.LoadAsset<Texture>("Textures_Tutorial/"+frame.rightImagePath, true);
				// Resizes the widget to the loaded texture's native size. The background skips
				// this step and keeps the size it was given.
				RightImage.MakePixelPerfect();
			}
			else
			{
				RightImage.mainTexture = AssetLoader.LoadAsset<Texture>("Textures_Game/"+frame.rightImagePath, true);
				RightImage.MakePixelPerfect();
			}
			if(frame.leftImagePath == "storych0201")
			{
				LeftImage.mainTexture = AssetLoader.LoadAsset<Texture>("Textures_Tutorial/"+frame.leftImagePath, true);
				LeftImage.MakePixelPerfect();
			}
			else
			{
				LeftImage.mainTexture = AssetLoader.LoadAsset<Texture>("Textures_Game/"+frame.leftImagePath, true);
				LeftImage.MakePixelPerfect();
			}
			if(frame.bgImagePath == "storybg0108")
			{
				BGImage.mainTexture = AssetLoader.LoadAsset<Texture>("Textures_Tutorial/"+frame.bgImagePath, true);
			}
			else
			{
				BGImage.mainTexture = AssetLoader.LoadAsset<Texture>("Textures_Game/"+frame.bgImagePath, true);
			}
			TextLable.text = frame.text;
		}
	}
}
