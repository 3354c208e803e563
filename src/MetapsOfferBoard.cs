using UnityEngine;

/// <summary>
/// Persistent offer-wall controller that opens a confirm dialog for each reward and each offer
/// error.
/// </summary>
public class MetapsOfferBoard : MonoBehaviour {
	public static MetapsOfferBoard Instance;
	
	public GameObject confirmDialogPrefab = null; 
	
	// Set applicationId allocated from real.metaps.net.
	public string applicationId = "YOUR_APPLICATION_ID";
	
	// Set scenario allocated from real.metaps.net.
	public string scenario = "testScenario";
	
	private string infoLabel = string.Empty;
	
	void Start() {
		if (Application.platform == RuntimePlatform.Android) {
			// Thread attach method works in Android environment.
			// This method always must called in execute initialize method.
			// http://forum.unity3d.com/threads/119230-How-to-call-a-Java-plugin-from-background-thread
			// http://forum.unity3d.com/threads/96928-Any-guidelines-on-using-native-plugins-in-coroutines
			AndroidJNI.AttachCurrentThread();
		}
		
		// Please always execute this method to use "Metaps Offer Wall SDK" and Metaps features.
		// This method is required.
		writeLog("initialization");
		// Start runs after Awake, so both event handlers are attached before Initialize. Test mode
		// is hard-wired here.
		MetapsPluginAndroid.Initialize(applicationId,
		                               true,
		                               MetapsPluginAndroid.SdkModeTest());
	}
	
	void Awake() {
		// Only the first instance is kept across scenes; later copies are destroyed at once.
		if (Instance != null) {
			DestroyImmediate(gameObject);
			return;
		} else {
			DontDestroyOnLoad(gameObject); 
			Instance = this;
		}
		writeLog("Awake");
		
		// Set event method when user achieve the campagin to get point.
		// The method will be called after user watch advertisement to refer last part of the video, after application install, after user watch advertisement.
		// In a nutshell, the method will be called in all campagins.
		// You need prpogram the method to give users points limitlessly. Because, you cannot call this method before set the event method.
		MetapsPluginAndroid.retrievePoints += MetapsRetrivePoints;
		
		// Set event method if error occurs in Metaps Offer Wall SDK while user try to achieve campagins.
		// This method will be called when error occurs in SDK, you need program the method to notice the occurance of error to the user like output message.
		// Please finalize campagin using "MetapsOffer.FinalizeOfferOnError()" method if you detect the error occurs while you try to give user points.
		MetapsPluginAndroid.finalizeOfferOnError += MetapsFinalizeOfferOnError;
	}
	
	void OnDestroy() {
		writeLog("OnDestroy");
		// You must set method to null if the scene transfer is occured.
		MetapsPluginAndroid.retrievePoints -= MetapsRetrivePoints;
		MetapsPluginAndroid.finalizeOfferOnError -= MetapsFinalizeOfferOnError;
	}
	
	/*
	 * Event callback method.
	 */
	public void MetapsRetrivePoints(int points, MetapsPluginAndroid.Offer offer) {
		// points include points.
		// offer include information about users achieve campaign.
		writeLog("Points retrieved " +  points + " from " + offer.AppName);
		
		// The localized format receives {0} = points and {1} = app name. The error text below
		// receives {0} = app name.
		string msgFormat = Localization.instance.Get("Metaps_Retrieved");
		DialogOpen( string.Format( msgFormat, points, offer.AppName ) );
	}
	
	public void MetapsFinalizeOfferOnError(MetapsPluginAndroid.Offer offer) {
		// offer include information about users achieve campaign.
		writeLog("Error with " + offer.AppName);
		
		string msgFormat = Localization.instance.Get("Metaps_OfferError");
		DialogOpen( string.Format( msgFormat, offer.AppName ) );
	}
	
	private void writeLog(string log) {
		Debug.Log("MetapsOfferBoard: " + log);
		// Newest message first.
		infoLabel = log + "\n" + infoLabel;
	}
	
	/*
	 * Offer Wall methods.
	 */
	public void LaunchOfferWall() {
		// If initialization has not finished, the wall is not opened and only a log line is
		// written.
		if (MetapsPluginAndroid.IsInitializationFinished()){
			writeLog("Launch Offer Wall");
			// The game's user id becomes the end-user id sent to the offer wall.
			MetapsPluginAndroid.LaunchOfferWall(NxOnlineConstants.UserId.ToString(), scenario);
		} else {
			writeLog("Initialization process is not yet finished");
		}
	}
	
	/*
	 * Offer Report methods. 
	 */
	public void SendAction() {
		writeLog("Send Action");
		MetapsPluginAndroid.SendAction(applicationId);
	}
	
	/*
	 * Install Report methods.
	 */

	public void RunInstallReport() {
		writeLog("Run Install Report");
		MetapsPluginAndroid.RunInstallReport();
	}
	
	void DialogOpen(string msg) {
		GameObject confirmObj = Instantiate(confirmDialogPrefab) as GameObject;
		confirmObj.SetActive(true);   // Enable recursively transform child objects.
		
		GameObject guiPanel = GameObject.Find("GUIPanel");
		if( guiPanel == null ) {
			guiPanel = GameObject.Find("Panel");
		}
		
		// The dialog is parented under "GUIPanel", or under "Panel" when "GUIPanel" is absent.
		confirmObj.transform.parent = guiPanel.transform;
		// Setting transform.parent keeps world scale, so local scale is reset to one to take the
		// panel's scale.
		confirmObj.transform.localScale = Vector3.one;
		ConfirmDialog confirm = confirmObj.GetComponent<ConfirmDialog>();
		
		confirm.target = gameObject;
		confirm.text.text = msg;
		// Both answers call ConfirmOK on this object, which does nothing, so the dialog only
		// acknowledges.
		confirm.yesFunction = "ConfirmOK";
		confirm.noFunction = "ConfirmOK";
	}
	
	void ConfirmOK() {
	}
}
