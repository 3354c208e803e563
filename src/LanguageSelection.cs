using UnityEngine;

/// <summary>
/// Attaching this script to a popup list will automatically display a list of available languages.
/// This script also serves as an example of how you can properly seamlessly incorporate localization into the game.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// The list is rebuilt only when languages exist; otherwise the items already set on the
		// popup stay.
		if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
		{
		    mList.items.Clear();
		    
		    for( int i = 0, j = Localization.instance.languages.Length; i < j; i++ )
		    {
		        var item = Localization.instance.languages[i];
		        // Null entries are skipped, so item positions may not match language indices.
		        if(item != null)
		        {
			        mList.items.Add( item.name );
		        }
		    }
        	mList.value = Localization.instance.currentLanguage;
		}
		// Added after value is set, so the initial selection does not write the language back.
		EventDelegate.Add(mList.onChange, OnChange);
	}
	
	void OnChange()
	{
		if (Localization.instance != null)
		{
			// current is the popup that raised this change.
			Localization.instance.currentLanguage = UIPopupList.current.value;
		}
	}
}
