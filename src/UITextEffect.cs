/*
 * Writes Text one letter at a time as child copies of CharacterPrefab, DelayBetweenLetter seconds
 * apart, each placed after the previous label's printed width plus SpaceBetweenCharacter.
 * LaunchEffect restarts the sequence and is called from outside or from Start. When
 * AutoLaunchDisappearEffect is set, Update later plays every child tweener in tween group 1 to
 * make the text vanish.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITextEffect : MonoBehaviour
{
	public GameObject CharacterPrefab;
	public float DelayBetweenLetter;
	public float SpaceBetweenCharacter;
	
	public string Text = "test";
	
	public bool LaunchEffectOnStart = false;	// LauchEffect()は呼ばれずに自動発動
	public float TimeBeforeDisappearingEffect = 5.0f;	// 5秒後に LauchEffectDisappear()を呼ぶ
	public bool AutoLaunchDisappearEffect = false;
	
	float DefaultX;
	
	// 文字が出てくるエフェクト
	bool appearEffectLaunched = false;
	int currentLetter = 0;
	float currPrintedSize = 0;
	List<GameObject> Characters = new List<GameObject>();
	float timer = 0;
	
	bool isEffectDisplayed = false;	// 自動が消えるタイマーをOnに
	float timeBeforeDisappear = 3.0f;

	void Start()
	{
		DefaultX = transform.position.x;
		timeBeforeDisappear= TimeBeforeDisappearingEffect;
		if (LaunchEffectOnStart)
		{
			LaunchEffect();
		}
	}

	public void LaunchEffect()
	{
		appearEffectLaunched = true;
		currentLetter = 0;
		currPrintedSize = 0;
		// Setting the timer to the full delay makes the first letter appear one delay after
		// launch.
		timer = DelayBetweenLetter;
		isEffectDisplayed = true;
		timeBeforeDisappear = TimeBeforeDisappearingEffect;
		
		// 既に存在したらCharacterを削除
		foreach (GameObject character in Characters) {
			DestroyObject(character);
		}
	}
	
	public void LaunchEffectDisappear()
	{
		// この下のオブジェクトたち(UITextPopUpEffectPart1,2)で、TweenAlphaのGroup=1になっているものを開始する
		var comps = GetComponentsInChildren<UITweener>();
		foreach (var comp in comps) {
			if (comp.tweenGroup == 1) {
				comp.PlayForward();
			}
		}
	}

	
	// 1文字分生成
	void createLetter()
	{
		var instance = Instantiate(CharacterPrefab) as GameObject;
		instance.transform.parent = transform;
		instance.transform.localScale = Vector3.one;
		// The letter shown is Text[currentLetter]; the x offset is the total width of the letters
		// placed so far.
		instance.GetComponentInChildren<UILabel>().text = Text[currentLetter].ToString();
		
		var pos = Vector3.zero;
		pos.x += currPrintedSize;
		instance.transform.localPosition = pos;
		
		timer = DelayBetweenLetter;	//速度設定（数が大きいほどゆっくり表示）
		currPrintedSize += instance.GetComponentInChildren<UILabel>().printedSize.x + SpaceBetweenCharacter;
		
		Characters.Add(instance);
		// Centering uses the first letter's width times the letter count; for example width 20
		// plus spacing 4 with 5 letters moves the parent 60 left of DefaultX.
		if (currentLetter == 0) {
			var parentPos = transform.localPosition;
			parentPos.x = DefaultX - currPrintedSize*Text.Length/2;
			transform.localPosition = parentPos;
		}
		currentLetter++;
	}

	#region unity

	void Update()
	{
		// This countdown runs alongside the letter timer; with the default 5 s, group 1 tweens
		// start 5 s after LaunchEffect whether or not every letter is out.
		if (AutoLaunchDisappearEffect && isEffectDisplayed) {
			timeBeforeDisappear -= Time.deltaTime;
			if (timeBeforeDisappear <= 0) {
				LaunchEffectDisappear();
				isEffectDisplayed = false;
			}
		}
		
		if (appearEffectLaunched) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				createLetter();
				// Stops once the last letter has been created.
				if (currentLetter >= Text.Length) {
					appearEffectLaunched = false;
				}
			}
		}
	}

	#endregion
}
