/*
 * Runs a sample screen for the DirectTap Android ad plugin. Awake subscribes the plugin's static
 * events before Start initialises the SDK on a real Android device and shows an icon and a banner.
 * OnGUI then draws a column of buttons that each build or call a plugin object: full and finish
 * screens, and show, visibility, position, dismiss and refresh for the icon and the three banner
 * kinds. The ad list callback stores one ad, and OnGUI offers a tap button for it until it is used
 * or cleared. Update shows a finish screen when the back key is released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Must sit on a GameObject so Unity calls Awake, Start, OnGUI, Update and OnDestroy, which drive
/// every plugin call here.
/// </summary>
public class DirectTapSample : MonoBehaviour {
    /// <summary>
    /// The four visibility flags start false and are passed to MakeVisible before being flipped, so
    /// the first press sends false and the next sends true.
    /// </summary>
    private bool iconVisible = false;
    private bool bannerVisible = false;
    private bool largeBannerVisible = false;
    private bool landscapeBannerVisible = false;
	
    /// <summary>
    /// Set only by DirectTapOnReceiveAds and cleared by the "Get AdsIcon" and tap buttons; while
    /// non-null, OnGUI draws an extra tap button for this ad.
    /// </summary>
    private DirectTapPluginAndroid.DirectTapAd directTapAd;

    // Please change with your own application code
    private string applicationCode = "YOUR_APPLICATION_CODE";
    /// <summary>
    /// Passed to Starter.SetTestMode in Start.
    /// </summary>
    private bool testMode = true;
    /// <summary>
    /// Passed unchanged to Starter.SetFullScreenOrientation in Start.
    /// </summary>
    private int orientation = 2;
    /// <summary>
    /// The position flags start true and pick the first string of each ChangePosition pair before
    /// being flipped. For the icon, the first press sends 'top-right' and the second 'top-left'.
    /// For each banner kind, the first press sends 'top' and the second 'bottom'.
    /// </summary>
    private bool iconPosition = true;
    private bool bannerPosition = true;
    private bool largeBannerPosition = true;
    private bool landscapeBannerPosition = true;

    /// <summary>
    /// Start runs after Awake, so the event handlers are already subscribed when the SDK begins and
    /// can raise callbacks.
    /// </summary>
    private void Start () {
        // In the editor or on other platforms nothing is started, so every later plugin call acts
        // on an SDK that was never initialised.
        if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
            // Attaches the current thread to the Java VM before the JNI-backed plugin calls that
            // follow.
            AndroidJNI.AttachCurrentThread();

            writeLog("Start Direct-Tap SDK");
	        // The Starter must run before the Icon and Banner below, because they are shown
	        // through the SDK it starts. Position strings keep their own single quotes, the same
	        // form used by every ChangePosition call in OnGUI.
	        new DirectTapPluginAndroid.Starter(applicationCode)
                .SetIconSize(100)
                .SetIconPosition("'top-left'")
                .SetFullScreenOrientation(orientation)
                .SetTestMode(testMode)
                .Start();

            writeLog("Show Icon");
            // Sets the icon size to 75 for this icon, after the Starter above set 100.
            new DirectTapPluginAndroid.Icon()
                .SetRefreshTimeInterval(10000)
                .SetIconSize(75)
                .Show();

            writeLog("Show Large Banner");
            new DirectTapPluginAndroid.Banner()
                .SetRefreshTimeInterval(10000)
                .Show();
			
        }
    }
    /// <summary>
    /// Awake is called before Start, so these subscriptions exist before any SDK callback can fire.
    /// </summary>
    private void Awake() {
        writeLog("Awake");
        DirectTapPluginAndroid.onStartWaiting += DirectTapOnStartWaiting;
        DirectTapPluginAndroid.onShow += DirectTapOnShow;
        DirectTapPluginAndroid.onShowNotPossible += DirectTapOnShowNotPossible;
        DirectTapPluginAndroid.onDismiss += DirectTapOnDismiss;
        // Assigned with = rather than +=, so this replaces any delegate already held in the static
        // field instead of adding to it.
        DirectTapPluginAndroid.isQuitOnShowNotPossible = HandleDirectTapOnShowNotPossible;
        DirectTapPluginAndroid.onReceiveAds += DirectTapOnReceiveAds;
        DirectTapPluginAndroid.onFailedToReceiveAds += DirectTapOnFailedToReceiveAds;
    }
    /// <summary>
    /// Unsubscribes the instance methods from the static events so a destroyed component is not
    /// invoked by later callbacks.
    /// </summary>
    private void OnDestroy() {
        writeLog("OnDestroy");
        DirectTapPluginAndroid.onStartWaiting -= DirectTapOnStartWaiting;
        DirectTapPluginAndroid.onShow -= DirectTapOnShow;
        DirectTapPluginAndroid.onShowNotPossible -= DirectTapOnShowNotPossible;
        DirectTapPluginAndroid.onDismiss -= DirectTapOnDismiss;
        DirectTapPluginAndroid.onReceiveAds -= DirectTapOnReceiveAds;
        DirectTapPluginAndroid.onFailedToReceiveAds -= DirectTapOnFailedToReceiveAds;
    }

    public void DirectTapOnStartWaiting() {
        writeLog("Start waiting");
    }

    public void DirectTapOnShow() {
        writeLog("Shown");
    }

    /// <summary>
    /// Maps cause codes 0 to 3 to text. Any other code leaves detail empty, so the log ends with
    /// "because : ".
    /// </summary>
    public void DirectTapOnShowNotPossible(int cause) {
        string detail = string.Empty;
        switch (cause) {
            case 1 : detail = "GUI error"; break;
            case 0 : detail = "No applications"; break;
            case 2 : detail = "All applications installed"; break;
            case 3 : detail = "Not yet fully loaded"; break;
        }
        writeLog("Can't be shown because : " + detail);
    }

    // this method willl be called if onShowNotPossible is called and will quit the app automatically as set
    public Boolean HandleDirectTapOnShowNotPossible(int cause) {
        Application.Quit();
        return false;
    }

    /// <summary>
    /// Maps dismiss causes 0 to 5 to text. An unlisted code logs "Dismissed with " followed by
    /// nothing.
    /// </summary>
    public void DirectTapOnDismiss(int cause) {
        string detail = string.Empty;
        switch(cause) {
            case 0 : detail = "back button"; break;
            case 1 : detail = "close button"; break;
            case 2 : detail = "finish button"; break;
            case 5 : detail = "download"; break;
            case 4 : detail = "open url"; break;
            case 3 : detail = "outside"; break;
        }
        writeLog("Dismissed with " + detail);
    }

    /// <summary>
    /// Keeps only the first ad and replaces any ad stored earlier. The list must hold at least one
    /// entry, because indexing an empty List throws ArgumentOutOfRangeException.
    /// </summary>
    public void DirectTapOnReceiveAds(List<DirectTapPluginAndroid.DirectTapAd> listAds) {
        directTapAd = listAds[0];
    }

    /// <summary>
    /// Only causes 0 and 2 get text. Other codes log an empty reason.
    /// </summary>
    public void DirectTapOnFailedToReceiveAds(int cause) {
        string detail = string.Empty;
        switch(cause) {
            case 0 : detail = "no application"; break;
            case 2 : detail = "applications all installed"; break;
        }
        writeLog("onFailedToReceiveAds because " + detail);
    }
	
    /// <summary>
    /// Every log line carries the same prefix so this sample's output can be filtered in the device
    /// log.
    /// </summary>
    private void writeLog(string log) {
        Debug.Log("DIRECTTAP_UNITY " + log);
    }

    /// <summary>
    /// Unity can call OnGUI several times per frame, once for each GUI event, so the style and
    /// layout are rebuilt on every call. GUI.Button returns true only during the event that
    /// completes a click, so each action runs once per click.
    /// </summary>
    private void OnGUI() {
        GUIStyle guiStyle = new GUIStyle();
        guiStyle.alignment = TextAnchor.MiddleCenter;
        guiStyle.normal.textColor = Color.white;
        guiStyle.wordWrap = true;
        guiStyle.fontSize = 40;

        float buttonMarginY = 60;
        float buttonWidth = 600;
        float buttonHeight = 40;
        float buttonY = 50;
        // Screen.width / 2 is integer division before the float subtraction. On a 1080-pixel-wide
        // screen this gives 540 - 300 = 240, which centres the 600-wide column.
        float buttonX = Screen.width / 2 - buttonWidth / 2;

        GUI.Label(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "DirectTap Unity Sample App", guiStyle);

        // Each row moves 60 down: the title is at y 50, the first button at 110 and the next at
        // 170. Icon, LargeBanner and AdsIcon rows are shifted 20 left and Banner and
        // LandscapeBanner rows 20 right.
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Show FullScreen", guiStyle)) {
            writeLog("Show FullScreen overlay");
            new DirectTapPluginAndroid.FullScreen()
                .SetUseListener(true)
                .SetNoWait(false)
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Show FullScreen No Wait", guiStyle)) {
            writeLog("Show FullScreen overlay No Wait");
            new DirectTapPluginAndroid.FullScreen()
                .SetUseListener(true)
                .SetNoWait(true)
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Show FinishScreen", guiStyle)) {
            writeLog("Show FinishScreen overlay");
            new DirectTapPluginAndroid.FinishScreen()
                .SetUseListener(true)
                .SetNoWait(false)
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Show FinishScreen No Wait", guiStyle)) {
            writeLog("Show FinishScreen overlay No Wait");
            new DirectTapPluginAndroid.FinishScreen()
                .SetUseListener(true)
                .SetNoWait(true)
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Show Icon", guiStyle)) {
            writeLog("Show Icon");
            new DirectTapPluginAndroid.Icon().Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight),
                "Make Icon visible on/off",
                guiStyle)) {
            writeLog("Make Icon visible " + iconVisible);
            // Passes the flag's value before the flip, so the log above shows the value actually
            // sent.
            DirectTapPluginAndroid.Icon.MakeVisible(iconVisible);
            iconVisible = !iconVisible;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight),
                "Change Icon position",
                guiStyle)) {
            writeLog("Change Icon position " + iconPosition);
            DirectTapPluginAndroid.Icon.ChangePosition(iconPosition ? "'top-right'" : "'top-left'");
            iconPosition = !iconPosition;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Dismiss Icon", guiStyle)) {
            writeLog("Dismiss Icon");
            DirectTapPluginAndroid.Icon.Dismiss();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Refresh Icon", guiStyle)) {
            writeLog("Refresh Icon");
            DirectTapPluginAndroid.Icon.Refresh();
        }

        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight), "Show Banner", guiStyle)) {
            writeLog("Show Banner");
            new DirectTapPluginAndroid.Banner()
                .SetBannerPosition("'top'")
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight),
                "Make Banner visible on/off",
                guiStyle)) {
            writeLog("Make Banner visible");
            DirectTapPluginAndroid.Banner.MakeVisible(bannerVisible);
            bannerVisible = !bannerVisible;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight),
                "Change Banner position",
                guiStyle)) {
            writeLog("Change Banner position " + bannerPosition);
            DirectTapPluginAndroid.Banner.ChangePosition(bannerPosition ? "'top'" : "'bottom'");
            bannerPosition = !bannerPosition;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight), "Dismiss Banner", guiStyle)) {
            writeLog("Dismiss Banner");
            DirectTapPluginAndroid.Banner.Dismiss();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight), "Refresh Banner", guiStyle)) {
            writeLog("Refresh Banner");
            DirectTapPluginAndroid.Banner.Refresh();
        }

        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight),
                "Show LargeBanner",
                guiStyle)) {
            writeLog("Show LargeBanner");
            new DirectTapPluginAndroid.LargeBanner()
                .SetBannerPosition("'top'")
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight),
                "Make LargeBanner visible on/off",
                guiStyle)) {
            writeLog("Make LargeBanner visible");
            DirectTapPluginAndroid.LargeBanner.MakeVisible(largeBannerVisible);
            largeBannerVisible = !largeBannerVisible;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight),
                "Change LargeBanner position",
                guiStyle)) {
            writeLog("Change LargeBanner position " + largeBannerPosition);
            DirectTapPluginAndroid.LargeBanner.ChangePosition(largeBannerPosition ? "'top'" : "'bottom'");
            largeBannerPosition = !largeBannerPosition;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Dismiss LargeBanner", guiStyle)) {
            writeLog("Dismiss LargeBanner");
            DirectTapPluginAndroid.LargeBanner.Dismiss();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Refresh LargeBanner", guiStyle)) {
            writeLog("Refresh LargeBanner");
            DirectTapPluginAndroid.LargeBanner.Refresh();
        }

        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight),
                "Show LandscapeBanner",
                guiStyle)) {
            writeLog("Show LandscapeBanner");
            new DirectTapPluginAndroid.LandscapeBanner()
                .SetBannerPosition("'top'")
                .Show();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight),
                "Make LandscapeBanner visible on/off",
                guiStyle)) {
            writeLog("Make LandscapeBanner visible");
            DirectTapPluginAndroid.LandscapeBanner.MakeVisible(landscapeBannerVisible);
            landscapeBannerVisible = !landscapeBannerVisible;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight),
                "Change LandscapeBanner position",
                guiStyle)) {
            writeLog("Change LandscapeBanner position " + landscapeBannerPosition);
            DirectTapPluginAndroid.LandscapeBanner.ChangePosition(landscapeBannerPosition ? "'top'" : "'bottom'");
            landscapeBannerPosition = !landscapeBannerPosition;
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight), "Dismiss LandscapeBanner", guiStyle)) {
            writeLog("Dismiss LandscapeBanner");
            DirectTapPluginAndroid.LandscapeBanner.Dismiss();
        }
        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX + 20, buttonY, buttonWidth, buttonHeight), "Refresh LandscapeBanner", guiStyle)) {
            writeLog("Refresh LandscapeBanner");
            DirectTapPluginAndroid.LandscapeBanner.Refresh();
        }

        buttonY = buttonY + buttonMarginY;
        if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Get AdsIcon", guiStyle)) {
            writeLog("Get AdsIcon");
            // Clears the stored ad before requesting new ones, so the tap button disappears until
            // DirectTapOnReceiveAds supplies a fresh ad.
            directTapAd = null;

            new DirectTapPluginAndroid.AdsIcon()
                .Get();
        }

        // This row is drawn only while an ad is stored. Unlike the other buttons, it uses the
        // default skin style instead of guiStyle.
        if (directTapAd != null) {
            buttonY = buttonY + buttonMarginY;
            if (GUI.Button(new Rect(buttonX - 20, buttonY, buttonWidth, buttonHeight), "Tap " + directTapAd.Name)) {
                writeLog("Click on " + directTapAd.Name);

                directTapAd.Tap();

                // Clearing after Tap removes the button, so the same ad is not tapped twice from
                // this screen.
                directTapAd = null;
            }
        }
    }

    private void Update() {
        // Unity reports the Android back key as KeyCode.Escape. GetKeyUp is true only in the frame
        // the key is released, so each press shows one finish screen.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            writeLog("Show FinishScreen overlay No Wait when back is pressed");
            new DirectTapPluginAndroid.FinishScreen()
                .SetUseListener(true)
                .SetNoWait(true)
                .Show();
        }
    }
}
