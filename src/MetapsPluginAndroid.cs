/*
 * Wraps the static Java class net.metaps.sdk.UnityWrapper through JNI and turns its callbacks into
 * C# events. Awake renames its GameObject to the class name and registers that name with Java, so
 * messages from the Java side can reach ReceiverRetrieve and ReceiverFinalizeOnError by name. Each
 * receiver asks Java to rebuild an offer from its JSON string, copies it into an Offer and raises
 * the matching static event. The static methods forward their arguments to Java calls of the same
 * purpose through one cached class handle.
 */
using System;
using UnityEngine;

public class MetapsPluginAndroid : MonoBehaviour
{
    /// <summary>
    /// Reads all eight getters once in the constructor, so later field reads do not cross JNI.
    /// </summary>
    public class Offer {
        public readonly string AppId;
        public readonly string CampaignId;
        public readonly string PackageName;
        public readonly string Scenario;
        public readonly string AppName;
        public readonly int RewardEndUser;
        public readonly int RewardDeveloper;
        public readonly int OfferStatus;

        public Offer(AndroidJavaObject androidOffer) {
            AppId = androidOffer.Call<string>("getAppId");
            CampaignId = androidOffer.Call<string>("getCampaignId");
            PackageName = androidOffer.Call<string>("getPackageName");
            Scenario = androidOffer.Call<string>("getScenario");
            AppName = androidOffer.Call<string>("getAppName");
            RewardEndUser = androidOffer.Call<int>("getRewardForUser");
            RewardDeveloper = androidOffer.Call<int>("getRewardForMedia");
            OfferStatus = androidOffer.Call<int>("getStatus");
        }
    }

    /// <summary>
    /// Created on the first access of Factory and then reused by every static call.
    /// </summary>
    private static AndroidJavaClass factory = null;

    //コールバック時に呼び出されるイベント
    public static event Action<int, Offer> retrievePoints;
    public static event Action<Offer> finalizeOfferOnError;

    //AndroidPlagenクラスへのアクセスをシングルトンで提供
    private static AndroidJavaClass Factory {
        get {
            if (factory == null) {
                Debug.Log("Loading metaps unity wrapper");
                factory = new AndroidJavaClass("net.metaps.sdk.UnityWrapper");
            }
            return factory;
        }
    }

    /**
    * Callback handler's name for AndroidPlugin class.
    */
    private void Awake() {
        // GetType().ToString() yields "MetapsPluginAndroid", so the handler name does not depend
        // on how the object was named in the scene.
        gameObject.name = GetType().ToString();
        SetCallbackHandler(gameObject.name);
        Debug.Log("Wrapper sends message to " + gameObject.name);
        // Keeps the receiver alive across scene loads so that Java callbacks still find an object
        // with the registered name.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// The mode values come from the Java side, and one of them is passed as the mode argument of
    /// Initialize.
    /// </summary>
    public static int SdkModeProduction() {
        return Factory.CallStatic<int>("getSdkModeProductionValue");
    }

    public static int SdkModeTest() {
        return Factory.CallStatic<int>("getSdkModeTestValue");
    }

    public static void Initialize(string applicationId, bool useReceiver, int mode) {
        Factory.CallStatic("initialize", applicationId, useReceiver, mode);
    }

    public static bool IsInitializationFinished() {
        return Factory.CallStatic<bool>("isInitializationFinished");
    }

    public static void LaunchOfferWall(string endUserId, string scenario) {
        Factory.CallStatic("launchOfferWall", endUserId, scenario);
    }

    public static void SendAction(string applicationId) {
        Factory.CallStatic("sendAction", applicationId);
    }

    public static void RunInstallReport() {
        Factory.CallStatic("runInstallReport");
    }

    /*
     * Callback Method
     */

    //Callback Methodからのイベント伝達用
    public void ReceiverRetrieve(string offerJsonString) {
        // With no subscribers the JSON is never parsed and the callback is dropped. The event is
        // static, so subscribers on any object count.
        if (retrievePoints != null) {
            Offer offer = new Offer(Factory.CallStatic<AndroidJavaObject>("buildOfferFromJson", offerJsonString));
            // The points argument is the offer's RewardEndUser value, which is also available on
            // the offer itself.
            retrievePoints(offer.RewardEndUser, offer);
        }
    }

    public void ReceiverFinalizeOnError(string offerJsonString) {
        if (finalizeOfferOnError != null) {
            Offer offer = new Offer(Factory.CallStatic<AndroidJavaObject>("buildOfferFromJson", offerJsonString));
            finalizeOfferOnError(offer);
        }
    }

    /**
     * Callback handler's name for AndroidPlugin class is able to change through setHandlerName.
     */
    private static void SetCallbackHandler(string handlerName) {
        Factory.CallStatic("setHandlerName", handlerName);
    }
}
