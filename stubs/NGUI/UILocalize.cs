// Stand-in for NGUI's UILocalize: sets its object's UILabel text to Localization's text for `key` on Start, when
// re-enabled and when the language changes. With no key, the label's own text is taken as the key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	void OnEnable()
	{
		if (mStarted) Localize();
	}

	void Start()
	{
		mStarted = true;
		Localize();
	}

	internal void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.instance.Get(key);
	}
}
