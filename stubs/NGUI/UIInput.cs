// Stand-in for NGUI's UIInput: a text field. It keeps its value (shown on its label; the label's starting text is
// the default text shown while the field is empty and not selected), runs onChange when the value changes and
// onSubmit on Submit(). A tap selects it (UICamera.selectedObject); TouchScreen.Type enters text the way the phone
// keyboard does: the keyboard's whole text, cut to characterLimit, becomes the value.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText;
	public int characterLimit = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	protected string mValue = "";
	bool mInitDone = false;

	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (isSelected) UICamera.selectedObject = null;
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			Init();
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (defaultText == null) defaultText = (label != null) ? label.text : "";
	}

	void Start()
	{
		Init();
		UpdateLabel();
	}

	void OnSelect(bool selected)
	{
		Init();
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label == null) return;
		label.text = (string.IsNullOrEmpty(mValue) && !isSelected) ? defaultText : mValue;
	}

	/// <summary>
	/// The text the keyboard holds becomes the value (cut to characterLimit when there is one).
	/// </summary>
	internal void Type(string text)
	{
		if (text == null) text = "";
		if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
		value = text;
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	/// <summary>
	/// Takes the selection away from the field.
	/// </summary>
	public void RemoveFocus()
	{
		isSelected = false;
	}
}
