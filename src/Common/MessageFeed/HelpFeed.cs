/*
 * Picks a random help message and returns its localization key, built from BaseLocKey plus an
 * index, rather than the message text.
 */
using UnityEngine;

namespace Common.MessageFeed
{
	public class HelpFeed : AMessageFeed
	{
		/// <summary>
		/// Fileにあるヘルプの数
		/// </summary>
		public int HelpMessageCount;

		/// <summary>
		/// FileにあるヘルプのキーのTopPart
		/// </summary>
		public string BaseLocKey = "Help";


		/// <summary>
		/// ヘルプメッセージがある時はtrue
		/// </summary>
		/// <returns></returns>
		public override bool HasMessage()
		{
			// Messageがある時はあるよ
			return HelpMessageCount > 0;
		}

		/// <summary>
		/// key＝Help{0}（{0}は0からHelpMessageCount未満のランダムな値）を取得する
		/// </summary>
		/// <returns></returns>
		public override string GetMessage()
		{
			// 設定にメッセージがないなら教えてあげない
			string text = string.Empty;
			if (this.HasMessage() == true)
			{
				// The int overload excludes the upper bound: with HelpMessageCount 3 and
				// BaseLocKey "Help", the result is Help0, Help1 or Help2.
				int randomMessageNum = Random.Range(0, HelpMessageCount);
				text = new System.Text.StringBuilder()
					.Append(this.BaseLocKey)
					.Append(randomMessageNum)
					.ToString();
			}
			return text;
		}
	}
}
