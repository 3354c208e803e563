/*
 * End-user agreement dialog: once the opening tween ends, the scroll panel appears and is reset to
 * its top. The agree and disagree buttons stay hidden until EnableAgreeButtons. Each button sends
 * its method name to target before closing.
 */
using UnityEngine;

public class EULADialog : MonoBehaviour
{
	public GameObject target;
    public string agreeFunction;
    public string disagreeFunction;
	public GameObject agreeButton;
	public GameObject disagreeButton;
	public UIPanel eulaScroll;
	public UISprite scrollbar;
	public UITweener Tweener;
	
	protected void Awake()
	{
		// The final true makes this a one-shot delegate, removed after the first time the tween
		// finishes.
		EventDelegate.Add(Tweener.onFinished, () => {
			eulaScroll.gameObject.SetActive(true);
			UIScrollView scrollView = eulaScroll.GetComponent<UIScrollView>();
			scrollView.relativePositionOnReset = new Vector2(0, 0);
			scrollView.ResetPosition();
		}, true);
		
		agreeButton.SetActive(false);
		disagreeButton.SetActive(false);
	}

    void agreeClicked()
    {
        DebugHelper.Log("agreeClicked()");
        target.SendMessage(agreeFunction);
        Close();
    }

    void disagreeClicked()
    {
        DebugHelper.Log("disagreeClicked()");
        target.SendMessage(disagreeFunction);
        Close();
    }

    /// <summary>
    /// This method Close EULA dialog.
    /// </summary>
    public void Close()
    {
        TweenAlpha.Begin(this.gameObject, 0.25f, 0);
        TweenScale.Begin(this.gameObject, 0.25f, new Vector3(1, 0, 1));
        Destroy(gameObject, 0.25f);
    }

    void Open()
    {
    }
	
    protected void Start ()
	{ 
        Open();
	}
	
	public void EnableAgreeButtons()			{
		agreeButton.SetActive(true);
		disagreeButton.SetActive(true);
		
		// Sets a fixed clip y and height on the scroll panel and moves the scrollbar's bottom
		// anchor to an offset of 100.
		Vector4 clip = eulaScroll.baseClipRegion;
		clip.y = 6.2f;
		clip.w = 308.3f;
		eulaScroll.baseClipRegion = clip;

		scrollbar.bottomAnchor.absolute = 100;
	}

    void Update()
    {

    }
		
}
