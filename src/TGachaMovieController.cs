/*
 * Plays a card reveal. Start spawns one card under UIRoot and fills it with the first of
 * CardOpenPanel.ResultCards if there is one, and TweenUpdate then spins and scales it over four
 * seconds. iTween calls complete on this object, which shows the back button one second later, and
 * that button returns to the CardOpen scene. A static instance set in Awake and cleared in
 * OnDestroy backs GetInstance, which falls back to a scene search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TGachaMovieController : MonoBehaviour
{
	public GameObject TCardPrefabs;
	public GameObject UIRoot;
	public GameObject BackButton;
	public UILabel CardTitleLabel;
	public UILabel CardTextLabel;

	private GameObject cardObject;

	private UIRoot OriginRoot;
	private static TGachaMovieController instance = null;

	public string CardTitle { get; set; }
	public string CardText { get; set; }

	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		BackButton.SetActive(false);


		if (cardObject == null)
		{
			cardObject = Instantiate(TCardPrefabs) as GameObject;
			Common.PrefabController.SetParent(cardObject, UIRoot);
			if(CardOpenPanel.ResultCards != null)
			{
				if(CardOpenPanel.ResultCards.Count > 0)
				{
					setCard(cardObject, CardOpenPanel.ResultCards[0]);
				}
			}
		}
		TweenUpdate();
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	private void TweenUpdate()
	{
		if (cardObject != null)
		{
			// 3240 degrees is nine full turns about y (3240 / 360 = 9), run over 4 s after a 1 s
			// delay.
			iTween.RotateTo(cardObject, iTween.Hash("y", 3240, "time", 4f, "delay", 1f));
			// iTween finds the callback by the name "complete" on oncompletetarget, so renaming
			// that method stops the back button from appearing.
			iTween.ScaleTo(cardObject, iTween.Hash("x", 1, "y", 1, "time", 4f, "delay", 1f, "oncomplete", "complete", "oncompletetarget", gameObject));
		}
	}

	private void BackButtonClick()
	{
		ScreenTransition.LoadLevel("CardOpen", 0.2f, true, false, null);
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

	}

	private void setCard(GameObject go, BaseCard card)
	{
		CardDetail cardDetail = go.GetComponentInChildren<CardDetail>();
		cardDetail.Card = card;
	}

	public void complete()
	{
		StartCoroutine(IEComplete());
	}

	private IEnumerator IEComplete()
	{
		yield return new WaitForSeconds(1f);
		BackButton.SetActive(true);
	}

	public static TGachaMovieController GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.FindObjectOfType(typeof(TGachaMovieController)) as TGachaMovieController;
			}
				

			return instance; 
		}
	}

	void OnDestroy()
	{
		cardObject = null;
		TCardPrefabs = null;
		BackButton = null;
		UIRoot = null;
		OriginRoot = null;
		instance = null;
	}
}
