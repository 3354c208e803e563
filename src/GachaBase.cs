/*
 * Presents one gacha offer as a panel. Assigning BaseGachaData copies the offer's title, prices,
 * description and prefix-based sprite names into the NGUI widgets, loads the main artwork from an
 * asset bundle and starts a coroutine that downloads the banner. The setter also stores the
 * offer's cost type in costType, which GachaButtonClick2 reads to build its dialog and check
 * funds, and it shows the two notice objects only for Crystal offers. Start and Update are empty,
 * so all of the panel's setup happens when the property is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaBase : MonoBehaviour
{
	/// 課金ガチャボタンの画像
	private const string GACHA_BUTTON_NAME1	= "gacha_btn_1";
	private const string GACHA_BUTTON_NAME2	= "gacha_btn_10";
	/// ガチャボタン黒地の背景
	private const string GACHA_BASE			= "gachabase";
	/// 次のガチャを見る画像
	private const string GACHA_NEXT_BUTTON	= "btn";

	public UILabel GachaTitleLabel;	// <! タイトルラベル
	public UILabel MoneyOnceLabel;	// <! ガチャ 1回
	public UILabel MoneyContinuity;	// <! ガチャ 10回
	public UILabel DiscriptionLabel;// <! 説明ラベル
	public UITexture bannerTexture;
	public UITexture mainGachaTexture;		// <! ガチャ画像
	public UISprite NextGachaButtonImage;	// <! 次のガチャボタン
	public UISprite onceGachaButtonImage;   // <! 1回おま
	public UISprite onceCostIconImage;      // <! 1回おまのアイコン
	public UISprite continityGachaButtonImage;	// <! 10連おま
	public UISprite continityCostIconImage;	// <! 10連おまのアイコン
	public GameObject SikinObject;
	public GameObject TokushoObject;

	public BaseGacha.UseCostType costType;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	BaseGacha gacha;
	/// <summary>
	/// Assign this only after every inspector widget is set and with a non-null offer. The setter
	/// reads from both with no null checks, so a missing value throws partway through and leaves
	/// the panel half filled.
	/// </summary>
	public BaseGacha BaseGachaData
	{
		get{
			return gacha;
		}
		set{
			gacha = value;
			GachaTitleLabel.text 		= gacha.GachaTitleText;
			MoneyOnceLabel.text			= gacha.Money.ToString();
			// The ten-pull price comes only from the first countPrice entry, so countPrice must
			// hold at least one element or this line throws.
			MoneyContinuity.text		= gacha.countPrice[0].money.ToString();
			DiscriptionLabel.text 		= gacha.discription;
			NextGachaButtonImage.spriteName     = gacha.image_prefix + GACHA_NEXT_BUTTON;
			onceCostIconImage.spriteName        = gacha.costIconName;
			onceGachaButtonImage.spriteName     = gacha.image_prefix + GACHA_BUTTON_NAME1;
			continityCostIconImage.spriteName   = gacha.costIconName;
			continityGachaButtonImage.spriteName= gacha.image_prefix + GACHA_BUTTON_NAME2;
			costType									= gacha.usecosttype;

			// アセットバンドルからロード
			mainGachaTexture.mainTexture	= AssetLoader.LoadAsset<UnityEngine.Texture>("Textures_Game/" + gacha.image_prefix + GACHA_BASE, true);

			// The coroutine runs on this MonoBehaviour, so the panel's GameObject must be active
			// when the setter runs, or Unity refuses to start it.
			StartCoroutine( IEGetBannerImage(gacha.bannerPath, bannerTexture) );
			
			//色消費とガチャで使用ｖ
			if (costType == BaseGacha.UseCostType.Crystal) {
				SikinObject.SetActive(true);
				TokushoObject.SetActive(true);
			}
			else {
				SikinObject.SetActive(false);
				TokushoObject.SetActive(false);
			}
		}
	}
	IEnumerator IEGetBannerImage(string bannerPath, UITexture texture)
	{
		// The base URL is the "value" key of the server setting Info_Banner_URL. bannerPath is
		// appended directly, with no separator added between the two strings.
		Dictionary<string, string> pathDict = KjUser.Settings["Info_Banner_URL"];
		string path = pathDict["value"];

		WWW www	= new WWW(path + bannerPath);
		yield return www;
		// A failed download hides the banner widget. On success, an empty bannerPath leaves the
		// widget's existing texture in place.
		if (www.error != null)
		{
			texture.gameObject.SetActive(false);
		}
		else
		{
			if(bannerPath != string.Empty)
				texture.mainTexture	= www.texture;
		}
	}
	/// <summary>
	/// Hands a fixed page to Application.OpenURL, which opens it outside the game.
	/// </summary>
	void SikinkessaiClicked()
	{
		Application.OpenURL( "http://www.game-shop.example/kessai/" );
	}

	void TokushoClicked()
	{
		Application.OpenURL( "http://www.game-shop.example/specifictrade/" );
	}
}
