using UnityEngine;

/// <summary>
/// Minimal IMGUI sample for the same plugin. It logs to an on-screen box instead of opening
/// dialogs.
/// </summary>
public class Sample : MonoBehaviour {
	
	// Set applicationId allocated from real.metaps.net.
	private string applicationId = "YOUR_APPLICATION_ID";
	
	// Set endUserId you decide to identify user.
	private string endUserId = "testEndUserId123";
	
	// Set scenario allocated from real.metaps.net.
	private string scenario = "testScenario";
	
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
		// The handlers from Awake are already attached here, since Awake runs before Start.
		MetapsPluginAndroid.Initialize(applicationId,
		                               true,
		                               MetapsPluginAndroid.SdkModeTest());
	}
	
	void Awake() {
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
	}
	
	public void MetapsFinalizeOfferOnError(MetapsPluginAndroid.Offer offer) {
		// offer include information about users achieve campaign.
		writeLog("Error with " + offer.AppName);
	}
	
	private void writeLog(string log) {
		// Newest entries go on top.
		infoLabel = log + "\n" + infoLabel;
	}
	
	void OnGUI() {
		GUIStyle guiStyle = new GUIStyle();
		guiStyle.alignment = TextAnchor.MiddleCenter;
		guiStyle.normal.textColor = Color.white;
		guiStyle.wordWrap = true;
		
		float buttonMarginY = 60;
		float buttonWidth   = 300;
		float buttonHeight  = 40;
		float buttonY       = 50;
		// Centres a 300-wide column: on a 720-pixel screen, 360 - 150 = 210.
		float buttonX       = Screen.width / 2 - buttonWidth / 2;
		
		GUI.Label(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Metaps Unity Sample App", guiStyle);
		
		buttonY = buttonY + buttonMarginY;
		if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Launch Offer Wall")) {
			// Pressing before initialization finishes only logs a line; press again later.
			if (MetapsPluginAndroid.IsInitializationFinished()){
				writeLog("Launch Offer Wall");
				MetapsPluginAndroid.LaunchOfferWall(endUserId, scenario);
			} else {
				writeLog("Initialization process is not yet finished");
			}
		}
		
		buttonY = buttonY + buttonMarginY;
		if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Send Action")) {
			writeLog("Send Action");
			MetapsPluginAndroid.SendAction(applicationId);
		}
		
		buttonY = buttonY + buttonMarginY;
		if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Run Install Report")) {
			writeLog("Run Install Report");
			MetapsPluginAndroid.RunInstallReport();
		}
		
		// The log box takes the next row, at y = 290, below the buttons at 110, 170 and 230.
		buttonY = buttonY + buttonMarginY;
		GUIStyle logStyle = new GUIStyle();
		logStyle.alignment = TextAnchor.UpperLeft;
		logStyle.stretchHeight = true;
		logStyle.normal.textColor = Color.yellow;
		logStyle.wordWrap = true;
		
		GUI.Box(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), infoLabel, logStyle);
		
		// The Android back key reports as Escape and quits the app from this screen.
		if(Input.GetKeyDown(KeyCode.Escape)) { // For back key
			Application.Quit();
		}
	}
}
