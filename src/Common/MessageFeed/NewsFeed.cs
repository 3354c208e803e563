/*
 * Polls an RSS feed every 120 seconds and hands out its item titles one at a time in a loop. A
 * coroutine started in Start rebuilds an RSSReader from the address stored under the localization
 * key NewsRSSFeedAddress. HasMessage and GetMessage read the latest reader's item list, and currId
 * carries the next position across refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Common.MessageFeed
{
	public class NewsFeed : AMessageFeed
	{
		RSSReader rssReader;

		/// <summary>
		/// 追加されたメッセージ
		/// </summary>
		private List<string> messageList = new List<string>();

		/// <summary>次に表示するニュースの番号</summary>
		int currId;

		void Start()
		{
			StartCoroutine(UpdateRSS());
			currId = 0;
		}

		public void AddMessage(string locKey)
		{
			messageList.Add(locKey);
		}

		/// <summary>
		/// ニュースがある時はtrue
		/// </summary>
		/// <returns></returns>
		public override bool HasMessage()
		{
			// NEWSの数が０以上か以下かで
			if (rssReader != null && rssReader.rowNews != null && rssReader.rowNews.item != null)
			{
				return rssReader.rowNews.item.Count > 0;
			}
			return false;
		}

		public override string GetMessage()
		{
			string text = string.Empty;
			// nullじゃないかどうかでデータがあるかどうかを判定しているんだよ.
			if (this.HasMessage() == true)
			{
				// Wraps to the first item when a refresh left fewer items than currId points at.
				if (this.currId >= this.rssReader.rowNews.item.Count)
				{
					this.currId = 0;
				}
				text = this.rssReader.rowNews.item[this.currId].title;
				this.currId++;
				// Advances for the next call; with 3 items, a call at currId 2 returns the third
				// title and sets currId back to 0.
				if (this.currId >= this.rssReader.rowNews.item.Count)
				{
					this.currId = 0;
				}
			}
			// データを取得してる
			return text;
		}

		IEnumerator UpdateRSS()
		{
			while (true)
			{
				string address = Localization.instance.Get("NewsRSSFeedAddress");
				// When construction throws, rssReader keeps the reader from the previous pass, so
				// old titles stay available; if the first pass fails it stays null and HasMessage
				// returns false.
				try
				{
					rssReader = new RSSReader(address);
				}
				catch
				{
					Debug.LogWarning("NewsFeed.cs : error in creation of RSS reader. Is the RSS address " + address + " correct ?");
				}

				yield return new WaitForSeconds(120.0f);
			}
		}

		private class RSSReader
		{
			public channel rowNews;

			int maxNewsCount = 50;

			public RSSReader(string feedURL)
			{
				XmlTextReader reader = null;
				XmlDocument doc = null;
				XmlNode root = null;
				XmlNode chanNode = null;
				XmlNode newsNode = null;

				rowNews = new channel();

				// The address is opened as a URL or file path; with XmlResolver null on both
				// reader and document, external entities and DTDs are not fetched.
				reader = new XmlTextReader(feedURL);
				reader.XmlResolver = null;

				doc = new XmlDocument();
				doc.XmlResolver = null;
				try
				{
					doc.Load(reader);
				}
				finally
				{
					reader.Close();
				}

				for (int i = 0; i < doc.ChildNodes.Count; i++)
				{
					if (doc.ChildNodes[i].Name == "rss")
						root = doc.ChildNodes[i];
				}

				// A document with no rss root or no channel leaves rowNews with an empty item
				// list, so HasMessage returns false.
				if (root == null)
					return;

				for (int i = 0; i < root.ChildNodes.Count; i++)
				{
					if (root.ChildNodes[i].Name == "channel")
					{
						chanNode = root.ChildNodes[i];
					}
				}

				if (chanNode == null)
					return;

				rowNews.title = chanNode["title"].InnerText;
				rowNews.description = chanNode["description"].InnerText;

				// The bound counts every child of channel, including title and description, so
				// fewer than 50 items can be read.
				for (int i = 0; i < chanNode.ChildNodes.Count && i < maxNewsCount; i++)
				{
					if (chanNode.ChildNodes[i].Name == "item")
					{
						newsNode = chanNode.ChildNodes[i];

						items newsItem = new items();

						newsItem.title = newsNode["title"].InnerText;
						newsItem.pubDate = newsNode["pubDate"].InnerText;

						rowNews.item.Add(newsItem);
					}
				}
			}

			public class channel
			{
				public string title;
				public string description;
				public List<items> item = new List<items>();
			}

			public struct items
			{
				public string title;
				public string pubDate;
				public string description;
			}
		}
	}
}
