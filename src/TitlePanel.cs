/*
 * Title screen. Each frame it shows the user ID once it is zero or more, along with the app
 * version, and its three button handlers pass clicks to the matching actions. The tap-to-start
 * button is hidden in Awake and after a tap, and ShowTapToStart(true) brings it back with its
 * collider.
 */
using UnityEngine;

public class TitlePanel : MonoBehaviour
{
	public UISprite TapStartButton;
	public UISprite FirstTimeButton;
	public UISprite UserTranferButton;
	public UILabel UserIdLabel;
	public UILabel VersionLabel;
	public GameObject SelectPanel;
	public System.Action TapStartButtonClicked;
	public System.Action FirstTimeButtonClicked;
	public System.Action UserTranferButtonClicked;
	
	void Awake()
	{
		ShowTapToStart(false);
	}
	
	// Use this for initialization
	void Start ()
	{
		KjSoundMaster.LoopBGM1();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (NxOnlineConstants.UserId >= 0)
		{
			UserIdLabel.text = "ID:" + NxOnlineConstants.UserId;
		}
		VersionLabel.text = "Version:" + NxOnline.instance.GetAppVersion();
	}
	
	public void FirstTime()
	{
		if (FirstTimeButtonClicked != null)
		{
			FirstTimeButtonClicked();
		}
	}
	
	public void UserTranfer()
	{
		if (UserTranferButtonClicked != null)
		{
			UserTranferButtonClicked();
		}
	}
	
	private void TapToStart()
	{
		KjSoundMaster.TapTitle();
		if (TapStartButtonClicked != null)
		{
			TapStartButtonClicked();
		}
		ShowTapToStart(false);
	}
	
	public void ShowTapToStart(bool flag)
	{
		TapStartButton.gameObject.SetActive(flag);
		// The collider is switched with the object, so taps cannot register while the button is
		// hidden.
		TapStartButton.GetComponent<BoxCollider>().enabled = flag;
	}


}
