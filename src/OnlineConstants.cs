/*
 * Supplies the game-dependent values of NxOnlineConstants by overriding SetGameDependentValues:
 * client version, game id, server endpoints chosen by DevelopServer, store links, keys and
 * ConfirmDelayCount.
 */
using UnityEngine;

public class OnlineConstants : NxOnlineConstants
{
    /// <summary>
    /// This is static and false by default, so the non-development endpoints are used unless it is
    /// set before SetGameDependentValues runs.
    /// </summary>
    public static bool DevelopServer = false;

    public override void SetGameDependentValues()
    {
        GameCientVersion = "1.0.2";
        GameId = "11007";
        // Only ApiUrl and GameServerUrl differ between the branches; BundleIdPrefix is the same in
        // both.
        if (!DevelopServer)
        {
            ApiUrl = "http://api.gameservice.example:8080/";
            GameServerUrl = "http://game.gameservice.example/";
            BundleIdPrefix = "com.ralrivel.";
        }
        else
        {
            ApiUrl = "http://api.dev.gameservice.example:8080/";
            GameServerUrl = "http://game.dev.gameservice.example/";
            BundleIdPrefix = "com.ralrivel.";
        }
        GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        encryptionKey = "YOUR_ENCRYPTION_KEY";
        ivS = "YOUR_ENCRYPTION_IV";
        iTunesURL = "https://itunes.apple.com/jp/app/ji-sheng-shou/idYOUR_APP_ID?ls=1&mt=8";
        GooglePlayURL = "https://play.google.com/store/apps/details?id=com.ralrivel.kiseiju&hl=ja";
		
		GoogleGcmSenderId = "YOUR_GCM_SENDER_ID";

		ConfirmDelayCount = 100;
    }
}
