/*
 * Single-button notice: OK plays a sound, sends okFunction by name to target, then fades the
 * dialog out and destroys it.
 */
using UnityEngine;

public class ConfirmOKDialog : MonoBehaviour
{
	public GameObject target;
    public string okFunction;
    public UILabel text;
    public int ID;
	
	void OKClicked()
	{
        KjSoundMaster.Decide();
		target.SendMessage(okFunction);
		Close();
	}

	private void Close()
	{
		TweenAlpha.Begin(this.gameObject, 0.25f, 0);
		TweenScale.Begin(this.gameObject, 0.25f, new Vector3(1, 0, 1));
		// The destroy delay matches the 0.25 s tweens.
		Destroy(gameObject, 0.25f);
	}

    void Open()
    {
        KjSoundMaster.OpenMenu();
    }
	
	void Start ()
	{
        Open();
	}

    void Update()
    {

    }
		
}
