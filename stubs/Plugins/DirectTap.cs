// Stand-in for the DirectTap ad SDK's Android wrapper (DirectTapPluginAndroid and its builders): no ads are
// shown or fetched; each call logs what it was asked ("[DirectTap] Icon SetIconSize(75) Show: no ads here").
// The events say so as the SDK does: a full or finish screen shown with a listener raises onShowNotPossible
// with cause 0 (no applications), and the finish screen then asks isQuitOnShowNotPossible and quits the
// application when it answers true; AdsIcon.Get raises onFailedToReceiveAds with cause 0.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each builder call only appends its name and argument to the text that Show or Start logs, and
/// returns the builder so that calls can be chained. The events and isQuitOnShowNotPossible are
/// static, so every builder raises the same subscribers. When nothing is subscribed, nothing is
/// raised, and the finish screen does not quit.
/// </summary>
public class DirectTapPluginAndroid : MonoBehaviour
{
	public static event Action onStartWaiting;
	public static event Action onShow;
	public static event Action<int> onShowNotPossible;
	public static event Action<int> onDismiss;
	public static event Action<List<DirectTapAd>> onReceiveAds;
	public static event Action<int> onFailedToReceiveAds;
	public static Func<int, bool> isQuitOnShowNotPossible;

	private static void Log(string text)
	{
		Debug.Log("[DirectTap] " + text);
	}

	// No applications to show (cause 0).
	private static void ShowNotPossible(bool useListener, bool finish)
	{
		if (useListener && onShowNotPossible != null) {
			onShowNotPossible(0);
		}
		if (finish && isQuitOnShowNotPossible != null && isQuitOnShowNotPossible(0)) {
			Application.Quit();
		}
	}

	public class DirectTapAd
	{
		public string Name { get; private set; }

		public void Tap()
		{
			Log("DirectTapAd.Tap " + Name);
		}
	}

	public class Starter
	{
		private string asked;

		public Starter(string applicationCode)
		{
			asked = "Starter(" + applicationCode + ")";
		}

		public Starter SetIconSize(int size) { asked += " SetIconSize(" + size + ")"; return this; }
		public Starter SetIconPosition(string position) { asked += " SetIconPosition(" + position + ")"; return this; }
		public Starter SetFullScreenOrientation(int orientation) { asked += " SetFullScreenOrientation(" + orientation + ")"; return this; }
		public Starter SetTestMode(bool testMode) { asked += " SetTestMode(" + testMode + ")"; return this; }

		public void Start()
		{
			Log(asked + " Start");
		}
	}

	public class Icon
	{
		private string asked = "Icon";

		public Icon SetRefreshTimeInterval(int ms) { asked += " SetRefreshTimeInterval(" + ms + ")"; return this; }
		public Icon SetIconSize(int size) { asked += " SetIconSize(" + size + ")"; return this; }
		public void Show() { Log(asked + " Show: no ads here"); }
		public static void MakeVisible(bool visible) { Log("Icon.MakeVisible(" + visible + ")"); }
		public static void ChangePosition(string position) { Log("Icon.ChangePosition(" + position + ")"); }
		public static void Dismiss() { Log("Icon.Dismiss"); }
		public static void Refresh() { Log("Icon.Refresh"); }
	}

	public class Banner
	{
		private string asked = "Banner";

		public Banner SetRefreshTimeInterval(int ms) { asked += " SetRefreshTimeInterval(" + ms + ")"; return this; }
		public Banner SetBannerPosition(string position) { asked += " SetBannerPosition(" + position + ")"; return this; }
		public void Show() { Log(asked + " Show: no ads here"); }
		public static void MakeVisible(bool visible) { Log("Banner.MakeVisible(" + visible + ")"); }
		public static void ChangePosition(string position) { Log("Banner.ChangePosition(" + position + ")"); }
		public static void Dismiss() { Log("Banner.Dismiss"); }
		public static void Refresh() { Log("Banner.Refresh"); }
	}

	public class LargeBanner
	{
		private string asked = "LargeBanner";

		public LargeBanner SetBannerPosition(string position) { asked += " SetBannerPosition(" + position + ")"; return this; }
		public void Show() { Log(asked + " Show: no ads here"); }
		public static void MakeVisible(bool visible) { Log("LargeBanner.MakeVisible(" + visible + ")"); }
		public static void ChangePosition(string position) { Log("LargeBanner.ChangePosition(" + position + ")"); }
		public static void Dismiss() { Log("LargeBanner.Dismiss"); }
		public static void Refresh() { Log("LargeBanner.Refresh"); }
	}

	public class LandscapeBanner
	{
		private string asked = "LandscapeBanner";

		public LandscapeBanner SetBannerPosition(string position) { asked += " SetBannerPosition(" + position + ")"; return this; }
		public void Show() { Log(asked + " Show: no ads here"); }
		public static void MakeVisible(bool visible) { Log("LandscapeBanner.MakeVisible(" + visible + ")"); }
		public static void ChangePosition(string position) { Log("LandscapeBanner.ChangePosition(" + position + ")"); }
		public static void Dismiss() { Log("LandscapeBanner.Dismiss"); }
		public static void Refresh() { Log("LandscapeBanner.Refresh"); }
	}

	public class FullScreen
	{
		private string asked = "FullScreen";
		private bool useListener;

		public FullScreen SetUseListener(bool use) { asked += " SetUseListener(" + use + ")"; useListener = use; return this; }
		public FullScreen SetNoWait(bool noWait) { asked += " SetNoWait(" + noWait + ")"; return this; }
		public void Show() { Log(asked + " Show: no ads here"); ShowNotPossible(useListener, false); }
	}

	public class FinishScreen
	{
		private string asked = "FinishScreen";
		private bool useListener;

		public FinishScreen SetUseListener(bool use) { asked += " SetUseListener(" + use + ")"; useListener = use; return this; }
		public FinishScreen SetNoWait(bool noWait) { asked += " SetNoWait(" + noWait + ")"; return this; }
		public void Show() { Log(asked + " Show: no ads here"); ShowNotPossible(useListener, true); }
	}

	public class AdsIcon
	{
		public void Get()
		{
			Log("AdsIcon.Get: no ads here");
			if (onFailedToReceiveAds != null) {
				onFailedToReceiveAds(0);
			}
		}
	}
}
