/*
 * Shows the tutorial overlay: a message panel, a fade sprite, a forbid collider that blocks taps,
 * and a highlight with a finger over one target. Setters switch these parts on and off, and
 * TargetEnable moves the target object under this panel and back again.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour {

    public UISprite MigyImage;
	public UISprite FadeSprite;					//	when broadening, used to fade out the ui;
	public BoxCollider ForbidCollider;			//	mask to limit tap area; default tap enabled
	public UISprite				HighlightPanel;	//	when broadening, highlight tapable ui object;
	public UISprite				Finger;			//	show above highlightpane;
	public UILabel				IntroductionLabel;
    public IntroductionPanel IntroductionPanel;
    [HideInInspector]
    public TutorialComponent TutorialComponent;

	private Transform			originparent;
	private bool				visible = false;

	/// <summary>
	/// Called on a back panel click; each callback that TutorialCore sets here clears itself after
	/// use.
	/// </summary>
	public System.Action		BackPanelClicked;
	
	void Start () {
	}

    void OnBackPanelClick() {
        if (BackPanelClicked != null)
            BackPanelClicked();
    }
    public void FingerToLeft() {
        Finger.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
    }
	#region public methods
	public string Message{
		set{
			IntroductionLabel.text = value;
		}
	}

	public bool ClickEnable{
		set{
			// True allows taps by turning the forbid collider off; false blocks them.
			ForbidCollider.enabled = !value;
		}
	}

	public bool FadeEnable{
		set{
			FadeSprite.enabled = value;
		}
	}

	public bool FingerEnable{
		set{
			Finger.gameObject.SetActive(value);
		}
	}
	
	
	public bool TargetEnable{
		set{
			// The visible guard keeps the target from being reparented twice, which would
			// overwrite originparent.
			if(visible != value){
				if(value){
					originparent = TutorialComponent.transform.parent;
					TutorialComponent.transform.parent = this.gameObject.transform;
					Finger.transform.localPosition = TutorialComponent.transform.localPosition;

					UIWidget[] widgets = TutorialComponent.GetComponentsInChildren<UIWidget>();
					if(widgets.Length > 0){
						// The highlight is 40 larger than the target's first widget, so a 100 by
						// 50 widget gets a 140 by 90 highlight.
						HighlightPanel.height = widgets[0].height + 40;
						HighlightPanel.width = widgets[0].width + 40;
					}
					HighlightPanel.transform.localPosition = TutorialComponent.transform.localPosition;
					HighlightPanel.gameObject.SetActive(true);

					UIWidget[] childWidgets = GetComponentsInChildren<UIWidget>();
					foreach(UIWidget w in childWidgets)
						w.ParentHasChanged();
				}else{
					// Returns the target to the parent saved when it was shown.
					TutorialComponent.transform.parent = originparent;
					HighlightPanel.gameObject.SetActive(false);

					UIWidget[] childWidgets = originparent.GetComponentsInChildren<UIWidget>();
					foreach(UIWidget w in childWidgets)
						w.ParentHasChanged();

				}
				visible = value;
			}

		}
	}

	public bool IntroduceEnable{
		set{
            IntroductionPanel.Show(value);
		}
	}

	#endregion
}
