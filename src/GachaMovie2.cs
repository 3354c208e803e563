/*
 * Plays the draw-result animation as a state machine advanced from Update. State 0 waits for
 * OnTap, 10 pushes the box lid up, 20/21 spawn one coloured light per drawn card, 30/40/41 reveal
 * the card panel and hide the box, and 50/51 show the results and then the back button. Coroutines
 * handle the waits and set State to the next step when they finish. Update starts each coroutine
 * once by first moving to a holding state (21, 41, 51). All card data comes from the static
 * KJGachaController2.ResultCards and NowGachaType, and the skip button jumps straight to state 30.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaMovie2 : MonoBehaviour 
{
	public UISpriteAnimation MigyAnimation1;
	public UISpriteAnimation MigyAnimation2;
	public UISpriteAnimation MigyAnimation3;
	public Animator BoxcoverAnimator;	// 箱のフタ
	public GameObject BoxObject;		// 箱

	public TweenRotation HandTwr;
	public GameObject ParticlePrefab;	// カード結果演出のプレハブ
	public GameObject LightEffect;		// カード結果演出
	public GameObject Light;			// カード出現演出
	public float LocalMoveSpeed = 360f;	// 演出移動速度（?）
	public float MoveSpeed = 0.5f;		// 演出移動速度（?）
	public UITexture BackGround;	// 演出時バックグラウンド
	/// <summary>
	/// Boxes and Anims are paired by index: 1 for Crystal draws, 0 for every other cost type.
	/// </summary>
	public GameObject[] Boxes;		// 演出用デフォルト箱
	public Animator[] Anims;		// 開く数値
	public CardDetail BigCard;		// 未所持画面
	public RareTextEffect RareText;	// レア演出
	public UIGrid CardGrid;			// 配置場所。
	public GameObject CardsPanel;	// UIパネル
	public GameObject BackButton;	// 戻る
	public GameObject SkipButton;	// スキップボタン
	public GameObject LightParent;	// 配置場所
	public GameObject TapInfo;		// 指で開けて欲しい
	public GameObject LightCardEffect;

	/// <summary>
	/// ResultEffectRoutine fills this with the lights it animates, so ResultCardRoutine can hide
	/// the ball for card i. It has 11 slots, so i must stay below 11.
	/// </summary>
	GachaLight[] GachaLights = new GachaLight[11];

	/// <summary>
	/// This is the force scale for the lid in state 10. It is multiplied by Time.deltaTime each
	/// frame.
	/// </summary>
	private float moveSpeed = 2000;		// 演出移動速度
	private int State;					// 現在の状態
	private int waitFrame;				// 待ちフレーム
	private Vector3 start;
	private Vector3 end;
	private float starttime;
	private GameObject particleobj;
	/// <summary>
	/// Start replaces indices 0 to 3, so the array needs at least four slots. SetMaterial maps the
	/// four card types onto them.
	/// </summary>
	public Material[] Materials;		// 結果演出のカードの種類の色
	private bool isMovieStart;
	private bool skipFlag;
	
	void Start () 
	{
		SkipButton.SetActive(true);
		Materials[0] = AssetLoader.LoadAsset<Material>("Gacha/DarkBall_Green_mat", true);
		Materials[1] = AssetLoader.LoadAsset<Material>("Gacha/DarkBall_Red_mat", true);
		Materials[2] = AssetLoader.LoadAsset<Material>("Gacha/DarkBall_Blue_mat", true);
		Materials[3] = AssetLoader.LoadAsset<Material>("Gacha/DarkBall_Purple_mat", true);
		BackButton.SetActive(false);
		BaseGacha.UseCostType costType = BaseGacha.UseCostType.Crystal;
		costType = KJGachaController2.NowGachaType;
		if (costType == BaseGacha.UseCostType.Crystal)
		{
			BoxObject = Boxes[1];
			BoxObject.SetActive(true);
			BoxcoverAnimator = Anims[1];
		}
		else
		{
			BoxObject = Boxes[0];
			BoxObject.SetActive(true);
			BoxcoverAnimator = Anims[0];
		}
		// The lid's Animator is switched off here; in state 10 the lid is moved by force on its
		// Rigidbody instead.
		BoxcoverAnimator.enabled = false;
	}

	/// <summary>
	/// This only sets a flag, which state 0 polls on the next Update.
	/// </summary>
	void OnTap()
	{
		isMovieStart = true;
	}

	void Update () 
	{
		switch( State )
		{
			case 0:	// ボックスのふたが開くまで待つ
				if (isMovieStart) { State = 10; }
				break;

			case 10:
				TapInfo.SetActive(false);
				Rigidbody lidBody = BoxcoverAnimator.GetComponent<Rigidbody>();
				lidBody.AddForce(Vector3.up * moveSpeed * Time.deltaTime);

				// The threshold is in the lid's local space. If the lid never rises past 10, the
				// machine stays in state 10.
				if(BoxcoverAnimator.gameObject.transform.localPosition.y > 10f) // 閾値は要調整
				{
					State = 20;
				}
				break;

			// 光の演出
			case 20:	
				// State changes before the coroutine starts so the next Update cannot start a
				// second one. ShowLightRoutine sets State to 30 when it is done.
				State = 21;
				StartCoroutine( ShowLightRoutine() );
				break;

			case 21:
				break;

			// カード移動演出
			case 30:
				LightEffect.gameObject.SetActive(true);
				SkipButton.SetActive(false);
				State = 40;
				break;

			case 40:
				State = 41;
				StartCoroutine( ParticleRoutine(50) );
				break;
				
			// While ParticleRoutine waits, this hides every GachaLight under CardGrid each frame.
			// ResultEffectRoutine reactivates them only later, in state 51.
			case 41:
				foreach( GachaLight l in CardGrid.GetComponentsInChildren<GachaLight>() )
				{
					l.gameObject.SetActive(false);
				}
				break;

			case 50:
				State = 51;
				StartCoroutine( ShowResultRoutine() );
				break;
		
			case 51:
				break;
		}
	}

	/// <summary>
	/// Waits 2.4 s, swaps the box and hand animations for the card panel, waits another 0.5 s, then
	/// hands control to the given state.
	/// </summary>
	IEnumerator ParticleRoutine( int state )
	{
		yield return new WaitForSeconds(2.4f);
		CardsPanel.SetActive(true);
		MigyAnimation1.gameObject.SetActive(false);
		MigyAnimation2.gameObject.SetActive(false);
		MigyAnimation3.gameObject.SetActive(false);
		BoxObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		State = state;
	}

	IEnumerator ShowResultRoutine()
	{
		// A null list ends the routine here, before the back button is enabled.
		if(KJGachaController2.ResultCards == null)
			yield break;

		// A single card skips the grid and goes straight to the large view with its rarity banner.
		// Several cards first drop in the lights, then the grid cards are revealed one by one.
		if( KJGachaController2.ResultCards.Count == 1)
		{
			BigCard.Card = KJGachaController2.ResultCards[0];
			BigCard.gameObject.SetActive(true);
			RareTextEffect rareTxt = RareTextEffect.Show( (RareTextEffect.Rare)BigCard.Card.rare, CardsPanel );
			yield return new WaitForSeconds(0.15f);
		}
		else
		{
			yield return StartCoroutine(ResultEffectRoutine());
			yield return StartCoroutine( ResultCardRoutine() );
		}

		BackButton.SetActive(true);
	}

	IEnumerator ResultCardRoutine()
	{
		UserCard[] cards = CardGrid.GetComponentsInChildren<UserCard>(true);
		// Only as many results as there are UserCard slots under CardGrid are shown; further
		// results are skipped.
		for( int i = 0; i < KJGachaController2.ResultCards.Count; i++ )
		{
			if( cards.Length > i )
			{
				cards[ i ].Card = KJGachaController2.ResultCards[ i ];
				cards[ i ].transform.localScale = Vector3.one * 1.2f;
				cards[ i ].LongPressed = null; // 長押しによる詳細画面表示無し
				// Non-Crystal draws are re-laid in two rows of five, 240 apart; for example, i = 7
				// lands at (480, -280). Crystal draws keep the grid's own positions.
				if( KJGachaController2.NowGachaType != BaseGacha.UseCostType.Crystal )
				{
					if( i < 5 )
					{
						cards[ i ].transform.localPosition = new Vector3(0f+240f*i, 0);
					}
					else
					{
						cards[ i ].transform.localPosition = new Vector3(0f+240f*(i-5), -280f);
					}
				}
				// ボールエフェクトは除去
				GachaLights[ i ].gameObject.SetActive(false);
				
				// A first-time card is shown large, and the loop waits for a mouse press before
				// placing it in the grid with its NEW marker.
				if(KJGachaController2.ResultCards[i].firstget == true)
				{
					BigCard.Card = KJGachaController2.ResultCards[i];
					BigCard.transform.localPosition = new Vector3(0,0);
					BigCard.gameObject.SetActive(true);
					RareTextEffect raretxt = RareTextEffect.Show( (RareTextEffect.Rare)BigCard.Card.rare, BigCard.gameObject );
					BigCard.GetComponent<TweenScale>().PlayForward();
					// GetMouseButtonDown is true only in the frame of a press, so the loop resumes
					// on the first click after the large card appears.
					while( !Input.GetMouseButtonDown(0) )
						yield return 0;
					if( Input.GetMouseButtonDown(0) )
					{
						if(raretxt != null)
							raretxt.gameObject.SetActive(false);

						BigCard.gameObject.SetActive(false);
						cards[ i ].gameObject.SetActive(true);
						cards[ i ].transform.FindChild("Flashing/NewIcon").gameObject.SetActive(true); // new 表示
						yield return new WaitForSeconds(0.15f);
					}
				}
				else
				{
					cards[ i ].gameObject.SetActive(true);
					yield return new WaitForSeconds(0.15f);
				}
			}
		}
	}

	IEnumerator ResultEffectRoutine()
	{
		GachaLight[] lights = CardGrid.GetComponentsInChildren<GachaLight>(true);
		for( int i = 0; i < KJGachaController2.ResultCards.Count; i++ )
		{
			if( lights.Length > i )
			{
				lights[ i ].gameObject.SetActive(true);
				TweenPosition TweenPos = lights[ i ].GetComponentInChildren<TweenPosition>();
				// Crystal lights put six in the top row, 200 apart, and shift the second row by
				// 100; for example, i = 7 tweens from (300, 1000) to (300, -280). Other types use
				// five per row, 240 apart.
				if (KJGachaController2.NowGachaType != BaseGacha.UseCostType.Crystal)
				{
					if( i < 5 )
					{
						TweenPos.from = new Vector3(0f+240f*i, 800);
						TweenPos.to = new Vector3(0f+240f*i, 0);
					}
					else
					{
						TweenPos.from = new Vector3(0f+240f*(i-5), 1000);
						TweenPos.to = new Vector3(0f+240f*(i-5), -280);
					}
				}
				else
				{
					if( i < 6 )
					{
						TweenPos.from = new Vector3(0f+200f*i, 1000);
						TweenPos.to = new Vector3(0f+200f*i, 0);
					}
					else
					{
						TweenPos.from = new Vector3(100f+200f*(i-6), 1000);
						TweenPos.to = new Vector3(100f+200f*(i-6), -280);
					}
				}
				// This is recorded so ResultCardRoutine can hide each ball when its card appears.
				GachaLights[ i ] = lights[ i ];
				SetMaterial( lights[ i ].gameObject, i );
				
				TweenPos.PlayForward();
				yield return new WaitForSeconds(0.15f);
			}
		}
	}

	void onFinish()
	{
	}

	IEnumerator ShowLightRoutine()
	{
		for( int i = 0; i < KJGachaController2.ResultCards.Count; i++ )
		{
			// These lights spawn under LightParent, separate from the CardGrid lights used later.
			// With one card the light is centred; otherwise SetPosition places it by index.
			GameObject go =  Instantiate( Light ) as GameObject;
			Common.PrefabController.SetParent( go, LightParent );
			if( KJGachaController2.ResultCards.Count == 1 )
			{
				go.GetComponent<GachaLight>().isMoveFlag = true;
				go.GetComponent<GachaLight>().SetPosition( i, true );
			}
			else
			{
				go.GetComponent<GachaLight>().isMoveFlag = true;
				go.GetComponent<GachaLight>().SetPosition( i, false );
			}
			SetMaterial( go, i );
			yield return new WaitForSeconds(0.15f);
		}

		// This is reached only if the loop finishes. A skip stops this coroutine and sets 30
		// itself.
		State = 30;
	}

	void SetMaterial( GameObject go, int i )
	{
		// Card types other than these four leave the light's default material.
		if( KJGachaController2.ResultCards[ i ].cd_type == CardType.Member )
		{
			go.GetComponent<GachaLight>().SetMaterial( Materials[ 0 ] );
		}
		else if( KJGachaController2.ResultCards[ i ].cd_type == CardType.Active )
		{
			go.GetComponent<GachaLight>().SetMaterial( Materials[ 1 ] );
		}
		else if( KJGachaController2.ResultCards[ i ].cd_type == CardType.Passive )
		{
			go.GetComponent<GachaLight>().SetMaterial( Materials[ 2 ] );
		}
		else if( KJGachaController2.ResultCards[ i ].cd_type == CardType.Leader )
		{
			go.GetComponent<GachaLight>().SetMaterial( Materials[ 3 ] );
		}
	}

	void SkipButtonClick()
	{
		// Only the first skip press counts; it stops the light spawning and jumps to state 30.
		if (!skipFlag)
		{
			skipFlag = true;
			// Stopping every coroutine on this component means no running routine can later
			// overwrite the jump to state 30.
			StopAllCoroutines();
			KjSoundMaster.Decide();
			LightEffect.gameObject.SetActive(true);
			TapInfo.SetActive(false);
			SkipButton.SetActive(false);
			State = 30;
		}
	}

	void BackButtonClick()
	{
		KjSoundMaster.CloseMenu();
		// Returns to the Gacha scene, where the controller's Start reloads the offer list.
		ScreenTransition.LoadLevel("Gacha",0.2f,true,false,null);
	}
}
