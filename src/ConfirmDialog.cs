/*
 * Two-button prompt: each click plays a sound and sends the configured method name to target by
 * SendMessage. The dialog then fades, collapses and destroys itself. On yes it closes only while
 * yesFunctionClose is true.
 */
using UnityEngine;

public class ConfirmDialog : MonoBehaviour
{
	public GameObject target;
	public string yesFunction;
    public string noFunction;
    public bool yesFunctionClose;
    public UILabel text;
    public int ID;

    // Use this for initialization
    protected void Awake()
    {
        // Overrides any inspector value, so a caller must clear it after Awake to keep the dialog
        // open on yes.
        yesFunctionClose = true;
    }

    void YesClicked()
    {
        KjSoundMaster.Decide();
        target.SendMessage(yesFunction);
        if (yesFunctionClose)
        {
            Close();
        }
    }

    void NoClicked()
    {
        KjSoundMaster.CloseMenu();
        target.SendMessage(noFunction);
        Close();
    }

    void Close()
    {
        TweenAlpha.Begin(this.gameObject, 0.25f, 0);
        TweenScale.Begin(this.gameObject, 0.25f, new Vector3(1, 0, 1));
        Destroy(gameObject, 0.25f);
    }

    void Open()
    {
        KjSoundMaster.OpenMenu();
    }
	
    protected void Start ()
	{
        Open();
	}

    void Update()
    {

    }
		
}
