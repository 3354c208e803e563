/*
 * Handles one draw button on a gacha panel. Start finds the enclosing GachaBase and
 * KJGachaController2 and fixes gachaCount. GachaRepository shows an OK/Cancel dialog whose text is
 * built per cost type, and Confirm, the dialog's OK callback, checks card space and the matching
 * currency before starting IEGachaCllick. That coroutine buys through the server, stores the
 * returned cards in the controller's static ResultCards and the id in PurchaseID, closes the
 * purchase, refreshes the card list and user data, then loads GachaMovie2. These static fields are
 * how the movie scene learns what was drawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaButtonClick2 : MonoBehaviour {

	/// <summary>
	/// This is the parent panel. Its costType and BaseGachaData drive the dialog text, the funds
	/// check and the purchase request.
	/// </summary>
	GachaBase	baseGacha;
	
	public enum GachaElement
	{
		Once,
		Continity,
	}
	public GachaElement element;
	/// <summary>
	/// This is the number of draws per purchase. Start overwrites any inspector value: 1 for Once,
	/// otherwise the count of the first countPrice entry.
	/// </summary>
	public int			gachaCount;
	KJGachaController2	ParentCtrl;
	
	// Use this for initialization
	void Start () {
		baseGacha= gameObject.GetComponentInParent<GachaBase>();
		ParentCtrl	= gameObject.GetComponentInParent<KJGachaController2>();

		// Start must run after the parent's BaseGachaData has been assigned. The Continity branch
		// reads countPrice[0] and would throw on a null offer.
		if( element == GachaElement.Once )
			gachaCount = 1;
		else
			// baseGacha.countPrice は1件以上のリストが来る（空値は来ないことが保証されていたい）
			gachaCount = baseGacha.BaseGachaData.countPrice[0].count;	// とりあえず最初の選別指定要素だけ使用
	}

	void GachaRepository()
	{
		KjSoundMaster.OpenMenu();

		KjConfirmDialog dlg = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		dlg.Title	= Localization.instance.Get("Common_Dialog_Title");
		dlg.Confirmd	= Confirm;

		// A cost type other than Crystal, Gold or Glass leaves dlg.Content unset.
		if (baseGacha.costType == BaseGacha.UseCostType.Crystal)
		{
			if(element == GachaElement.Once)
				dlg.Content	= Localization.instance.Get("GACHA_BUTTON_TEXT4") 	// 「
															+ (baseGacha.BaseGachaData.Money * gachaCount)	// XXX
															+ Localization.instance.Get("GACHA_BUTTON_TEXT5")// 」
															+ gachaCount	// X
															+ Localization.instance.Get("GACHA_BUTTON_TEXT3")// 回引く 。よろしいですか？
															;
			else{
				DebugHelper.Log("gachaCount" + gachaCount);
				dlg.Content	= Localization.instance.Get("GACHA_BUTTON_TEXT4") 	// 「
								// countPrice はリスト形式で、特殊ガチャだけで使用されてるようだが仕様が不明なので、現時点では未対応
								+ baseGacha.BaseGachaData.countPrice[0].money	// XXX
								+ Localization.instance.Get("GACHA_BUTTON_TEXT5")// 」
								+ (gachaCount - 1)	// X
								+ Localization.instance.Get("GACHA_BUTTON_TEXT10")	// 回ｘ５回 ⇒ 硝子片×70個消費 
								+ Localization.instance.Get("GACHA_BUTTON_TEXT8")	// 回引く 。よろしいですか？
								+ Localization.instance.Get("GACHA_BUTTON_TEXT9")	// 回引く 。よろしいですか？
								;
			}
		}
		else if (baseGacha.costType == BaseGacha.UseCostType.Gold)
		{
			if (element == GachaElement.Once)
				dlg.Content	= Localization.instance.Get("GACHA_BUTTON_TEXT6")	//「
															+ (baseGacha.BaseGachaData.Money * gachaCount)
															+ Localization.instance.Get("GACHA_BUTTON_TEXT7") // 」
															+ gachaCount	// X
															+ Localization.instance.Get("GACHA_BUTTON_TEXT3");	// 回引く 。よろしいですか？
			else
				dlg.Content	= Localization.instance.Get("GACHA_BUTTON_TEXT6")	//「
															+ baseGacha.BaseGachaData.countPrice[0].money	// XXX
															+ Localization.instance.Get("GACHA_BUTTON_TEXT7") // 」
															+ gachaCount	// X
															+ Localization.instance.Get("GACHA_BUTTON_TEXT3");	// 回引く 。よろしいですか？
		}
		else if(baseGacha.costType == BaseGacha.UseCostType.Glass) 
		{
			// Glass ignores element and prices as Money × gachaCount. For example, Money 10 with a
			// count of 10 shows 100.
			dlg.Content	= Localization.instance.Get("GACHA_BUTTON_TEXT1") 	// 「
														+ (baseGacha.BaseGachaData.Money * gachaCount)	// XXX
														+ Localization.instance.Get("GACHA_BUTTON_TEXT2")// 」
														+ gachaCount	// X
														+ Localization.instance.Get("GACHA_BUTTON_TEXT3")// 回引く 。よろしいですか？
														;
		}
	}

	/// <summary>
	/// Card capacity is checked first, so a full box shows the box dialog even when funds are also
	/// short. UserCardCount is the count the controller read when the scene loaded.
	/// </summary>
	void Confirm()
	{
		if( ParentCtrl.UserCardCount >= KjUser.User.max_cards )
		{
			ParentCtrl.AlotOfUserCard();
		}
		else
		{
			// Each cost type compares a different balance. Crystal checks money against the single
			// or bundle price. Gold checks submoney and Glass checks submoney2, both against Money
			// × gachaCount; for example, Gold with Money 30 and count 10 needs submoney ≥ 300.
			if (baseGacha.costType == BaseGacha.UseCostType.Crystal)
			{
				if (element == GachaElement.Once)
				{
					DebugHelper.Log("gachaMoney : " + baseGacha.BaseGachaData.Money);
					if(KjUser.User.money >= baseGacha.BaseGachaData.Money)
						StartCoroutine( IEGachaCllick() );
					else
						ParentCtrl.NoMoney(baseGacha.costType);
				}
				else if(element == GachaElement.Continity)
				{
					DebugHelper.Log("gachaMoney : " + baseGacha.BaseGachaData.countPrice[0].money);
					if(KjUser.User.money >= baseGacha.BaseGachaData.countPrice[0].money)
						StartCoroutine( IEGachaCllick() );
					else
						ParentCtrl.NoMoney(baseGacha.costType);
				}
			}
			else if (baseGacha.costType == BaseGacha.UseCostType.Gold)
			{
				if(KjUser.User.submoney >= baseGacha.BaseGachaData.Money * gachaCount)
					StartCoroutine( IEGachaCllick() );
				else
					ParentCtrl.NoMoney(baseGacha.costType);
			}
			else if (baseGacha.costType == BaseGacha.UseCostType.Glass)
			{
				if(KjUser.User.submoney2 >= (baseGacha.BaseGachaData.Money * gachaCount))
					StartCoroutine( IEGachaCllick() );
				else
					ParentCtrl.NoMoney(baseGacha.costType);
			}
		}
	}

	void NoConfirm()
	{
	}

	IEnumerator IEGachaCllick()
	{
		// The busy overlay stays up across both API calls and both reloads. It is hidden just
		// before the scene change, or at once if the purchase is refused.
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		// This flag turns true only inside the success callback. It is read after the call
		// completes, so it stays false unless the server reports result true.
		bool bought = false;
		// APIコール「BuyGachaAsync（ガチャ購入）」
		// 引数：①ガチャID ②回数 の２つ
		yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
			KjUser.CallAPIRoutine(
				() => NorvaNoServerKJ.BuyGachaAsync(baseGacha.BaseGachaData.GachaID, gachaCount), 
				//ガチャの実行とそれに伴う消費苦楽消費を行います。
				//結果としてガチャ実行時にパラメーター「types」で指定した結果（List<BaseCard>）、ガチャ実行後の通貨の数量が返却されます。
				(string json) =>
				{
					DebugHelper.Log( "BuyGachaAsync : " + json );
					Dictionary<string, object> result = Prime31.JsonExtensions.dictionaryFromJson(json);
					// The cast throws if "result" is missing or is not a bool.
					if ((bool)result[ "result" ] == true)
					{
						bought = true;
						Dictionary<string, object> entryDict= result[ "entry" ] as Dictionary<string, object>;
						List<object> inList = entryDict[ "cards" ] as List<object>;
						// This is written to a static field so GachaMovie2, in the next scene, can
						// read the drawn cards.
						KJGachaController2.ResultCards = BaseCard.ParseList(inList);
						// PurchaseID is overwritten only when the entry carries a non-null
						// purchase_id; otherwise the previous value stays and is sent to
						// BuyGachaAsync_end.
						if( entryDict.ContainsKey( "purchase_id" ) && entryDict[ "purchase_id" ] != null )
						{
							ParentCtrl.PurchaseID = (string)entryDict[ "purchase_id" ];
						}
						DebugHelper.Log( "purchase_id : " + ParentCtrl.PurchaseID );
					}
				},
				true
			)
		);
		// A refused draw stays on this screen.
		if (!bought)
		{
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			yield break;
		}
		
		// APIコール「BuyGachaAsync_end（ガチャ購入終了）」
		// 引数：購入ID
		yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
			KjUser.CallAPIRoutine(
				() => NorvaNoServerKJ.BuyGachaAsync_end(ParentCtrl.PurchaseID), 
				(string json) =>
				{ DebugHelper.Log( "BuyGachaAsync_end : " + json ); }, 
				true
			)
		);
		
		// This is set before the scene change so that GachaMovie2.Start can pick the box style
		// from it.
		KJGachaController2.NowGachaType	= baseGacha.costType;

		// 所持カードリストの取得
		yield return StartCoroutine(KjUser.GetUserCardListRoutine());
		// user情報の更新
		yield return StartCoroutine(KjUser.LoadRoutine());

		// The scene loads only after both reloads finish, so the new cards and updated balances
		// are in place when the player returns to the Gacha scene.
		ScreenTransition.LoadLevel("GachaMovie2", 0.1f,true,false,null);
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
	}
}
