using System;
using UnityEngine;

/// <summary>
/// Localized text-input dialog that removes emoji and similar symbols from whatever is typed.
/// </summary>
public class InputDialog : MonoBehaviour
{
	public UIInput TextInput;
	public TweenAlpha TweenAlpha;
	public TweenScale TweenScale;
	
	public UILabel Label1;
	public UILabel Label2;
	public UILabel TitleLabel;

	public UISprite ConfirmButton;
	public UISprite CloseButton;
	
	private System.Action Confirmd;
	private System.Action Canceled;
	
	void Start()
	{
		EventDelegate.Add(TextInput.onChange, delegate()
		{
			DebugHelper.Log("******* OnNicknameChange()");
			string cleaned = DeleteEmoji(TextInput.value);
			// Writes back only when something was removed, so the change event does not keep
			// firing itself.
			if( cleaned != TextInput.value ) TextInput.value = cleaned;
		});
	}

	void OnDisable()
	{
		this.TweenAlpha.PlayReverse();
		this.TweenScale.PlayReverse();
	}
	
	void OnEnable()
	{
		this.TweenAlpha.PlayForward();
		this.TweenScale.PlayForward();
	}
	
	void OKClicked()
	{
		KjSoundMaster.Decide();
		if (Confirmd != null)
		{
			Confirmd();
		}
	}
	
	void CancelClicked()
	{
		KjSoundMaster.CloseMenu();

		if (Canceled != null)
		{
			Canceled();
		}
		
		// Plays the closing tweens without deactivating the object.
		OnDisable();
	}

	private bool showload;
	public void InputDialogOpen(string title, string key1, string key2, System.Action func, System.Action cancelFunc, int charLimit)
	{
		// Hides an active communicating panel while the dialog is open. The flag is stored but not
		// read again in this class.
		showload = CommunicatingPanel.IsActive();
		if (showload)
		{
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		}
		
		Vector3 pos = TextInput.transform.localPosition;
		// Resets the input field's horizontal position each time the dialog opens.
		pos.x = -200;
		TextInput.transform.localPosition = pos;
		TextInput.characterLimit = charLimit;

		Label1.text = Localization.instance.Get(key1);
		Label2.text = Localization.instance.Get(key2);
		TitleLabel.text = Localization.instance.Get(title);
		Confirmd = func;
		Canceled = cancelFunc;
	}

	/// <summary>
	/// Drops every surrogate pair, which covers all characters outside the BMP, and a high
	/// surrogate left alone at the end, along with the listed symbols and U+FE0F. Digits and '#' are kept unless a keycap mark (U+20E3) follows them.
	/// </summary>
	private string DeleteEmoji(string original)
	{
		char[] EMOJI_ERASE_SET = new char[]{'⌚', '⌛', '⏰', '⏳', '☀', '☁', '☎', '☔', '☕', '☝', '☺', '♨',
			'⚓', '⚠', '⚡', '⚽', '⚾', '⛄', '⛅', '⛪', '⛲', '⛵', '⛳', '⛺', '⛽', '✂', '✉', '✏', '✒', '✈', '✊', '✋',
			'✌', '✨', '❄', '❤', '⬆', '⬇', '⬅', '➡', '↗', '↖', '↘', '↙', '↔', '↕', '◀', '▶', '↩', '↪', 'ℹ', '⏪', '⏩', '⏫', '⏬',
			'⤵', '⤴', '♿', 'Ⓜ', '㊙', '㊗', '⛔', '✳', '❇', '❎', '✅', '✴', '➿', '♻', '♈', '♉', '♊', '♋', '♌', '♍', '♎', '♏', '♐',
			'♑', '♒', '♓', '⛎', '©', '®', '™', '❌', '‼', '⁉', '❗', '❓', '❕', '❔', '⭕', '✖', '➕', '➖', '➗', '♠', '♥', '♣', '♦',
			'✔', '☑', '➰', '〰', '〽', '◼', '◻', '◾', '◽', '▪', '▫', '⚫', '⚪', '⬜', '⬛', '⭐'};
		string unicodeStr = string.Empty;
		char[] chars = original.ToCharArray ();
		string result = string.Empty;

		for (int i = 0; i < chars.Length; i++)
		{
			int utf16num = chars[i];
			unicodeStr = unicodeStr + utf16num.ToString("x2") + " ";
			if (0xd800 <= utf16num && utf16num <= 0xdbff)
			{
				//지금 읽은 문자가 상위 대리 문자라면
				//다음 글자를 더 읽어서 문자 코드를 보강한다.
				int lowerSurrogateChar = (i + 1 < chars.Length) ? chars[i + 1] : 0;
				DebugHelper.Log("skip " + utf16num.ToString("x2") + "-" + lowerSurrogateChar.ToString("x2"));
				i++;
				
				continue;
			}
			
			if ((0x30 <= utf16num && utf16num <= 0x39) || utf16num == '#')
			{
				// 키보드 #은 유니코드 값이 아예 다릅니다 아래는 같아요
				int nextChar = (i + 1 < chars.Length) ? chars[i + 1] : 0;
				// 8419 is U+20E3, the keycap mark that follows the digit or '#'.
				if (nextChar == 8419)
				{
					i++;
					continue;
				}
			}
			var current = (char)utf16num;
			string charText = current.ToString();
			if (charText.IndexOfAny(EMOJI_ERASE_SET) == -1 && utf16num != 65039)
			{
				result = result + charText;
			}
		}
		return result;
	}
}
