/*
 * Shows one product in a shop list and buys it when clicked. Assigning ShopItem copies its count,
 * price, icon and price-icon flag into the labels and sprites. A click opens an OK/Cancel confirm
 * whose OK calls Buy. Buy shows a progress dialog and passes codeid to the MainShop purchase
 * handler chosen by the shop's ShopCode.
 */
using Common;
using UnityEngine;

public class ItemCode : MonoBehaviour
{
	public UISprite IconImage;
	public UILabel NumLabel;
	public UILabel PriceLabel;
	public UISprite PriceIcon;
	public UILabel ProductCodeID;
	private string codeid;
	private ShopItem shopitem;
	private MainShop Shop;
	GameObject diag;

	/// <summary>
	/// Write-only; it stores the product code used by Buy and shows it in ProductCodeID when that
	/// label is set.
	/// </summary>
	public string CodeID
	{
		set
		{
			codeid = value;
			if ( ProductCodeID != null )
			{
				ProductCodeID.text = value; 
			}
		}
	}

	public ShopItem ShopItem
	{
		get
		{
			return shopitem;
		}
		set
		{
			shopitem = value;
			NumLabel.text = value.CountLabel;
			PriceLabel.text = value.PriceLabel;
			IconImage.spriteName = value.SpriteName;
			PriceIcon.enabled = value.PriceIconEnabled;
		}
	}

	/// <summary>
	/// Assigns the stored item to itself so that the setter redraws the labels from it.
	/// </summary>
	public void Refresh()
	{
		ShopItem = shopitem;
	}

	void Start()
	{
		Shop = GetComponentInParent<MainShop>();
	}

	void OnClick()
	{
		// 購入確認表示
		var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		confirm.Confirmd = Buy;
		confirm.Title = Localization.instance.Get("Common_Dialog_Title");
		confirm.Content = shopitem.ConfirmText;
	}
	void Buy()
	{
		// 処理中を表示
		Shop.ProgressDialog_Open("NowCommunications");
		switch( Shop.ShopCode )
		{
		// Shop code 1 calls the purchase handler with no local money check. Codes 2 and 3 first
		// check shopitem.Price against the user's money, and any other code does nothing after the
		// progress dialog opens.
		case 1:
			Shop.MoneyShop_PurchaseButtonClicked(codeid);
			break;
		case 2:
			// お金があるかどうかを先にチェック
			if ( KjUser.CheckMoney(shopitem.Price) )
			{
				Shop.SubMoneyShop_PurchaseButtonClicked(codeid);
			}
			break;
		case 3:
			if ( KjUser.CheckMoney(shopitem.Price) )
			{
				Shop.SubMoneyShop2_PurchaseButtonClicked(codeid);
			}
			break;
		default:
			break;
		}
	}

}
