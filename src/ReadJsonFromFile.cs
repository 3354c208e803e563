/*
 * Parses flat JSON objects into tables keyed by a chosen field and fills the static KjUser tables
 * from downloaded game data. GetListofDictionaryFromJson streams LitJson tokens into rows.
 * GetCardData pages card data into one shared table. Read loads every table once in a fixed order,
 * guarded by the static once flag.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System;

public class ReadJsonFromFile
{
	// 一度だけ読み込むためのフラグ
	private static bool once = true;

	#region SetJsonFromFile

	/// <summary>
	/// Listオブジェクトの中にDictionary形式の入れ子になっているテキストをパースする
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	public static Dictionary<string, Dictionary<string, string>> GetListofDictionaryFromJson(
		string json,
		string primary,
		Dictionary<string, Dictionary<string, string>> table = null)
	{
		#region JsonDataFormat
		/*
        "primary":
        {
            "pattern1":"test1",
            "pattern2":"test2",
            "pattern3":"test3"
        },
        */
		#endregion JsonDataFormat

		JsonReader reader = new JsonReader(json);

		// Passing an existing table merges new rows into it, which GetCardData uses to collect
		// several pages.
		if (table == null)
		{
			table = new Dictionary<string, Dictionary<string, string>>();
		}

		//ここは省略せずかきましょー
		Dictionary<string, string> dict = null;
		string propertyName = null;
		bool isPrim = false;
		string pri = null;

		//とにかくJson一行ずつ解析
		while (reader.Read())
		{
			switch (reader.Token)
			{
			case JsonToken.ArrayStart:
				break;

			case JsonToken.ArrayEnd:
				break;

			case JsonToken.ObjectStart:
				// Each object starts a fresh row; every scalar value is stored under the last
				// property name read.
				dict = new Dictionary<string, string>();
				break;

			case JsonToken.ObjectEnd:
				// Rows are keyed by the value of the primary field: for [{"id":"3","name":"a"}]
				// with primary id, the table gains "3" → {id:"3", name:"a"}. Dictionary.Add throws
				// on a repeated key, and an object without the primary field reuses the previous
				// key or null.
				table.Add(pri, dict);
				break;

			case JsonToken.PropertyName:
				propertyName = reader.Value.ToString();
				// Flags the next value as the row key; the flag is cleared once that value is
				// stored.
				if (propertyName == primary)
				{
					isPrim = true;
				}
				break;

			default:
				//ValueがNULLの時は空文字を突っ込む。StringとかINTとか気にしない。
				string value = string.Empty;
				// Null values become empty strings; numbers and booleans are kept as their string
				// form.
				if (reader.Value != null)
				{
					value = reader.Value.ToString();
				}

				// Kindby保存
				dict.Add(propertyName, value);

				// プライマリキーだったら保管
				if (isPrim)
				{
					pri = value;
					isPrim = false;
				}
				break;
			}
		}
		return table;
	}

	public static Dictionary<string, Dictionary<string, string>> GetListOfDictionaryFromFile(
		string filename,
		string primary)
	{
		// Loads a TextAsset from a Json folder under Resources; the asset must exist for data.text
		// to be read.
		TextAsset data = Resources.Load("Json/" + filename) as TextAsset;

		Dictionary<string, Dictionary<string, string>> tmpList = GetListofDictionaryFromJson(
			data.text,
			primary,
			null);

		DebugHelper.Log("<<" + filename + ">>  Count=" + tmpList.Count);
		return tmpList;
	}

	private static void GetCardData()
	{
		// Once the flag is saved, cards come from CardInformation.LoadCards instead of being
		// downloaded.
		if (PlayerPrefs.GetInt("CARD_DATA_INITIALIZED") == 1)
		{
			KjUser.Cards = CardInformation.LoadCards();
			return;
		}

		string cardJSONData = "test";
		int page = 1;

		// Requests pages from 1 upward until a page returns null or empty; that page ends the loop
		// after the cards are initialized, saved and flagged.
		while (!string.IsNullOrEmpty(cardJSONData))
		{
			cardJSONData = DownloadGameData.GetCardJSONData(page);
			if (!string.IsNullOrEmpty(cardJSONData))
			{
				if (KjUser.Cards == null)
				{
					KjUser.Cards = new Dictionary<string, Dictionary<string, string>>();
				}
				ReadJsonFromFile.GetListofDictionaryFromJson(cardJSONData, "card_id", KjUser.Cards);

				page++;
			}
			else
			{
				CardInformation.InitializeCard();
				CardInformation.SaveCards();
				PlayerPrefs.SetInt("CARD_DATA_INITIALIZED", 1);
			}
		}
	}
	#endregion //SetJsonFromFile

	/// <summary>
	/// JSONデータを読み取ります
	/// </summary>
	public static void Read()
	{
		if (once)
		{
			//オリジナル
			KjUser.Settings = GetListofDictionaryFromJson(
				DownloadGameData.GetSettingJSONData(),
				"key");
			// ステージ
			KjUser.Stages = GetListofDictionaryFromJson(
				DownloadGameData.GetStageJSONData(),
				"stage_id");

			// カード
			GetCardData();

			//アイテム
			KjUser.Items = GetListofDictionaryFromJson(
				DownloadGameData.GetItemJSONData(),
				"item_id");
			// アイテムスポーン
			KjUser.ItemSpawns = GetListofDictionaryFromJson(
				DownloadGameData.GetItemSpawnJSONData(),
				"id");
			//敵
			KjUser.Enemies = GetListofDictionaryFromJson(
				DownloadGameData.GetEnemyJSONData(),
				"enemy_id");

			// 敵スポーン
			KjUser.EnemySpawns = GetListofDictionaryFromJson(
				DownloadGameData.GetEnemySpawnJSONData(),
				"e_spawn_id");
			// オブスタクル
			KjUser.Obstacles = GetListofDictionaryFromJson(
				DownloadGameData.GetObstacleJSONData(),
				"obstacle_id");

			// オブスタクルスポーン
			KjUser.ObstacleSpawns = GetListofDictionaryFromJson(
				DownloadGameData.GetObstacleSpawnJSONData(),
				"o_spawn_id");
			// プレイヤー経験値
			KjUser.PlayerExps = GetListofDictionaryFromJson(
				DownloadGameData.GetPlayerExpJSONData(),
				"lv");
			// MIGI経験値（反射強化用）
			KjUser.MigiExps = GetListofDictionaryFromJson(
				DownloadGameData.GetMigiExpJSONData(),
				"lv");

			// 宝箱スポーン
			KjUser.TreasureSpawn = GetListofDictionaryFromJson(
				DownloadGameData.GetTreasureSpawnJSONData(),
				"stage");
			// ダイアローグ
			KjUser.Dialogues = GetListofDictionaryFromJson(
				DownloadGameData.GetDialogueJSONData(),
				"id");

			//レアリティと必要経験値
			KjUser.CardExps = GetListofDictionaryFromJson(
				DownloadGameData.GetCardExpJSONData(),
				"id");

			once = false;
		}
	}
}
