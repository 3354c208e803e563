/*
 * A confirm dialog with a spinning progress icon. StartAPI hides the yes button and fades the icon
 * in, and Update spins it while it is fully visible. SetInputField fades the icon out and pops in
 * the input showing the code.
 */
using UnityEngine;

public class GetTransferCodeDialog : ConfirmDialog
{
	public GameObject inputField;
	public GameObject yesButton;
	public UISprite progressIcon;
	
	/// <summary>
	/// Hides ConfirmDialog.Awake, so base.Awake is called to keep yesFunctionClose set to true.
	/// </summary>
	private new void Awake()
	{
		progressIcon.alpha = 0;
		base.Awake();
	}
	
    private new void Start ()
	{
		base.Start();
	}

    void Update()
    {
		// Spins only once the fade-in has reached exactly 1; during any fade the icon stays still.
		if(progressIcon.alpha == 1)
		{
			Vector3 rotationAngle = progressIcon.transform.rotation.eulerAngles;
			rotationAngle.z += NxOnlineConstants.IndicatorStep;
			if(rotationAngle.z > 360)
				rotationAngle.z = 0;
			
			progressIcon.transform.rotation = Quaternion.Euler(rotationAngle);
		}
    }
	
	public void StartAPI()
	{
		yesButton.SetActive(false);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "easetype", iTween.EaseType.linear, "time", 0.3f, "looptype", iTween.LoopType.none, "delay", 0, "onupdate", "applyIconAlpha"));
	}
	
	public void SetInputField(string code)
	{
		inputField.SetActive(true);
		
		UIInput input = inputField.GetComponent<UIInput>();
		input.value = code;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "easetype", iTween.EaseType.linear, "time", 0.3f, "looptype", iTween.LoopType.none, "delay", 0, "onupdate", "applyIconAlpha"));
		// Bounces the input's x scale from 0.1 to 1 over 0.5 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.1f, "to", 1f, "easetype", iTween.EaseType.easeOutBounce, "time", 0.5f, "looptype", iTween.LoopType.none, "delay", 0, "onupdate", "applyInputWidth"));
	}
	
	void applyIconAlpha(float alpha) { progressIcon.alpha = alpha; }
	void applyInputWidth(float w) { inputField.transform.localScale = new Vector3(w, 1, 1); }
}
