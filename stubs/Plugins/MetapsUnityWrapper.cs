// Stand-in for the Metaps offer-wall SDK's Java side (net.metaps.sdk.UnityWrapper, reached through
// AndroidJavaClass; the host registers it): no offers are shown or completed and nothing is reported. Each call
// logs what it was asked ("[Metaps] launchOfferWall endUser=... scenario=...: no offers here"). initialize
// finishes at once. Callbacks go as the SDK sends them, by message to the handler object named in
// setHandlerName (ReceiverRetrieve / ReceiverFinalizeOnError with the offer as JSON), which buildOfferFromJson
// reads back. Test-only: TestOffer makes the next launchOfferWall complete that offer (or, with
// TestOfferFails, fail it).
using LitJson;
using UnityEngine;

public static class MetapsUnityWrapper
{
	// Test-only: an offer's JSON (appId, campaignId, packageName, scenario, appName, rewardForUser,
	// rewardForMedia, status) that the next launchOfferWall completes, then cleared. Null by default.
	public static string TestOffer;
	// Test-only: the test offer fails (ReceiverFinalizeOnError) instead of giving its points.
	public static bool TestOfferFails;

	private static string handlerName;
	private static bool initialized;

	private static void Log(string text)
	{
		Debug.Log("[Metaps] " + text);
	}

	public static void Reset()
	{
		handlerName = null;
		initialized = false;
		TestOffer = null;
		TestOfferFails = false;
	}

	public static int getSdkModeProductionValue()
	{
		return 0;
	}

	public static int getSdkModeTestValue()
	{
		return 1;
	}

	public static void setHandlerName(string name)
	{
		Log("setHandlerName " + name);
		handlerName = name;
	}

	public static void initialize(string applicationId, bool useReceiver, int mode)
	{
		Log("initialize applicationId=" + applicationId + " useReceiver=" + useReceiver + " mode=" + mode);
		initialized = true;
	}

	public static bool isInitializationFinished()
	{
		return initialized;
	}

	public static void launchOfferWall(string endUserId, string scenario)
	{
		string offer = TestOffer;
		TestOffer = null;
		if (offer == null)
		{
			Log("launchOfferWall endUser=" + endUserId + " scenario=" + scenario + ": no offers here");
			return;
		}
		Log("launchOfferWall endUser=" + endUserId + " scenario=" + scenario + ": offer " + offer);
		GameObject handler = handlerName != null ? GameObject.Find(handlerName) : null;
		if (handler != null)
		{
			handler.SendMessage(TestOfferFails ? "ReceiverFinalizeOnError" : "ReceiverRetrieve", offer);
		}
	}

	public static void sendAction(string applicationId)
	{
		Log("sendAction applicationId=" + applicationId);
	}

	public static void runInstallReport()
	{
		Log("runInstallReport");
	}

	public static Offer buildOfferFromJson(string json)
	{
		return new Offer(JsonMapper.ToObject(json));
	}

	// The SDK's offer object.
	public class Offer
	{
		private readonly JsonData data;

		public Offer(JsonData data)
		{
			this.data = data;
		}

		private string Text(string key)
		{
			return data.Keys.Contains(key) ? data[key].ToString() : null;
		}

		private int Number(string key)
		{
			return data.Keys.Contains(key) ? (int)data[key] : 0;
		}

		public string getAppId() { return Text("appId"); }
		public string getCampaignId() { return Text("campaignId"); }
		public string getPackageName() { return Text("packageName"); }
		public string getScenario() { return Text("scenario"); }
		public string getAppName() { return Text("appName"); }
		public int getRewardForUser() { return Number("rewardForUser"); }
		public int getRewardForMedia() { return Number("rewardForMedia"); }
		public int getStatus() { return Number("status"); }
	}
}
