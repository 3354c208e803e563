/*
 * Builds POST requests for the game server's gacha, roulette, item, card, save, reward, mission,
 * ranking and time endpoints. Every method follows the same steps. It takes headers from
 * NxWWW.AddHeaders for a fresh WWWForm, builds a string of key=value pairs joined by &, passes
 * that string through NorvaNoServer.EncryptRJ256 with NxOnlineConstants.encryptionKey and ivS, and
 * posts the result as the single form field d. The URL is GameServerUrl, then the endpoint path,
 * then the current NxWWW.sessionId as the session query parameter. Nothing is parsed here: each
 * method returns the live WWW, and the caller waits on it and reads the response.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds only static methods, so no instance is needed even though the class derives from
/// MonoBehaviour.
/// </summary>
public class NorvaNoServerFP : MonoBehaviour {

	/// <summary>
	/// Takes no arguments, so the body is the fixed string dummy_field=1, which keeps a d field in
	/// every request.
	/// </summary>
	public static WWW GetGachaList() {
		WWWForm form = new WWWForm();
		// The headers are taken from the form before the d field is added; the form itself is
		// posted through its data bytes below.
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		// Key and IV are read from NxOnlineConstants statics at call time, so
		// SetGameDependentValues must already have filled them; until then they are still null.
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		// The bytes are read only after AddField, so they include d; reading them before AddField
		// would post a form without it.
		byte[] data = form.data;
		// Constructing a WWW with post data starts the request at once. The session id is read at
		// this moment, so a request built before a session exists carries whatever NxWWW.sessionId
		// held then.
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/gacha/getGachaList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// The int id is appended with default formatting, for example gacha_id 12 gives the plain text
	/// gacha_id=12 before it goes through EncryptRJ256.
	/// </summary>
	public static WWW BuyGachaAsync(int gacha_id) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "gacha_id=" + gacha_id;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/gacha/buyGachaAsync.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Sends a purchase_id string to the _end endpoint under the same gacha path. The id is joined
	/// in as given, so it must not contain &amp; or =, which would split it into extra pairs.
	/// </summary>
	public static WWW BuyGachaAsync_end(string purchase_id) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "purchase_id=" + purchase_id;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/gacha/buyGachaAsync_end.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Same no-argument pattern as GetGachaList, aimed at the roulette list endpoint.
	/// </summary>
	public static WWW GetRouletteList() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/roulette/getRouletteList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Builds exactly the same roulette_id=N body as BuyRouletteAsync, so only the endpoint path
	/// tells the server which action is wanted.
	/// </summary>
	public static WWW GetRouletteRatioList(int roulette_id) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "roulette_id=" + roulette_id;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/roulette/getRouletteRatioList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Body roulette_id=N; only the path differs from GetRouletteRatioList.
	/// </summary>
	public static WWW BuyRouletteAsync(int roulette_id) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "roulette_id=" + roulette_id;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/roulette/buyRouletteAsync.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Roulette counterpart of BuyGachaAsync_end, with the same rule that purchase_id must not
	/// contain &amp; or =.
	/// </summary>
	public static WWW BuyRouletteAsync_end(string purchase_id) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "purchase_id=" + purchase_id;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/roulette/buyRouletteAsync_end.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Same fixed body as the other list calls; only the item path differs.
	/// </summary>
	public static WWW GetItemList() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/item/getItemList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Body and headers match GetItemList exactly, so the path alone separates the two calls.
	/// </summary>
	public static WWW GetUserItemList() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/item/getUserItemList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Body item_id=N, built from the int as in BuyGachaAsync.
	/// </summary>
	public static WWW BuyItem(int item_id) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "item_id=" + item_id;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/item/buyItem.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Fixed dummy_field body, card path.
	/// </summary>
	public static WWW GetCardList() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/card/getCardList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Identical body to GetCardList; only the path differs.
	/// </summary>
	public static WWW GetUserCardList() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/card/getUserCardList.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Fixed dummy_field body sent to the game settings path.
	/// </summary>
	public static WWW GetSetting() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/game/getSetting.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Fixed dummy_field body; the response is whatever load.php returns for the session in the
	/// URL.
	/// </summary>
	public static WWW Load() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/game/load.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Sends eight values as one body in a fixed order: level, percent, attack, score, best_score
	/// and the three animal slots.
	/// </summary>
	public static WWW Save(int level, float percent, int attack, int score, int best_score, int animal_slot_1, int animal_slot_2, int animal_slot_3) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		// percent uses the invariant culture so the decimal mark is always a dot: 0.75f gives
		// percent=0.75 even on a device whose locale writes 0,75. The int values are appended with
		// plain concatenation.
		string from = "level=" + level + "&percent=" + percent.ToString(CultureInfo.InvariantCulture) + "&attack=" + attack + "&score=" + score +
			"&best_score=" + best_score + "&animal_slot_1=" + animal_slot_1 + "&animal_slot_2=" + animal_slot_2 + "&animal_slot_3=" + animal_slot_3;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/game/save.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Sends thirteen values in one body. The floats and the double use the invariant culture as in
	/// Save, and the long money is appended as plain digits.
	/// </summary>
	public static WWW SaveSummary(int slotId, string userName, string areaClear, int clearCount, long money, double time, float speed, float attack, float defense, float recovery, float life, float tax, int tutorial) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		// Only userName is escaped, so a name like Tom & Jo becomes Tom+%26+Jo and cannot add a
		// pair of its own. areaClear goes in as given and must already be free of & and =.
		string from = "slot_id=" + slotId + "&user_name=" + WWW.EscapeURL(userName) + "&area_clear=" + areaClear + "&clear_count=" + clearCount + "&money=" + money + "&time=" + time.ToString(CultureInfo.InvariantCulture) + "&speed=" + speed.ToString(CultureInfo.InvariantCulture) + "&attack=" + attack.ToString(CultureInfo.InvariantCulture) + "&defense=" + defense.ToString(CultureInfo.InvariantCulture) + "&recovery=" + recovery.ToString(CultureInfo.InvariantCulture) + "&life=" + life.ToString(CultureInfo.InvariantCulture) + "&tax=" + tax.ToString(CultureInfo.InvariantCulture) + "&tutorial=" + tutorial;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/game/save_summary.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Sends a reward id and a free-form parameter to the reward endpoint.
	/// </summary>
	public static WWW GetReward(string reward_id, string param) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		// reward_id is escaped, but param is appended as given, so param must not contain & or =
		// itself.
		string from = "reward_id=" + WWW.EscapeURL(reward_id) + "&param=" + param;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/reward/getReward.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Fixed dummy_field body, mission path.
	/// </summary>
	public static WWW GetDailyMission() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/mission/getDailyMission.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	public static WWW SetDailyMission(string date, int progress) {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		// date is used exactly as passed, so its format is whatever the caller supplies; progress
		// is a plain int.
		string from = "date=" + date + "&progress=" + progress;
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/mission/setDailyMission.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Fixed dummy_field body, ranking path.
	/// </summary>
	public static WWW GetRanking() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/ranking/getRanking.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}

	/// <summary>
	/// Fixed dummy_field body; returns the request for the server time and leaves it to the caller
	/// to read and parse the answer.
	/// </summary>
	public static WWW GetServerTime() {
		WWWForm form = new WWWForm();
		Hashtable header = NxWWW.AddHeaders(form);
		string from = "dummy_field=1";
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, from));
		byte[] data = form.data;
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/game/getServerTime.php" + "?session=" + NxWWW.sessionId, data, header);
		return www;
	}
}
