/*
 * Turns server JSON replies into BaseSupport records. JsonToList reads an array at entry.entry and
 * JsonToObject reads a single object there, and both pass each element's dictionary to
 * DictToObject. When result is false or the inner entry key is absent, the caller gets an empty
 * list or a default record rather than null.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;

public class BaseSupport
{
	public int id;
	public int index;
	public string replyan;
	public string word;
	public int read_flg;
	public int reply_flg;
	public int finish_flg;
	
	public static List<BaseSupport> JsonToList(string json)
	{
		Dictionary<string, object> dict = json.dictionaryFromJson();
		
		// The indexer throws if the reply has no result key, and the cast throws if that value is
		// not a bool, so a reply missing result never reaches the empty-list fallback.
		if ((bool)dict["result"])
		{
			IDictionary supports = dict["entry"] as IDictionary;
			
			if(supports.Contains("totalResult")) { int totalResult; int.TryParse(supports["totalResult"].ToString(), out totalResult);}
			if(supports.Contains("totalCount")) { int totalCount; int.TryParse(supports["totalCount"].ToString(), out totalCount);}
			if(supports.Contains("unreadCount")) { int unreadCount; int.TryParse(supports["unreadCount"].ToString(), out unreadCount);}
			
			if(supports.Contains("entry"))
			{
				// Here the inner entry is read as an array, and ParseList keeps its order with one
				// record per element; in JsonToObject the same path holds a single object instead.
				List<object> supportlist = supports["entry"] as List<object>;

				return ParseList(supportlist);
			}
		}
		
		return new List<BaseSupport>();
	}
	
	public static BaseSupport JsonToObject(string json)
	{
		Dictionary<string, object> dict = json.dictionaryFromJson();
		
		if ((bool)dict["result"])
		{
			IDictionary supports = dict["entry"] as IDictionary;
			
			if(supports.Contains("entry"))
			{
				IDictionary support = supports["entry"] as IDictionary;
				return DictToObject(support);
			}
		}
		
		return new BaseSupport();
	}
	
	private static List<BaseSupport> ParseList(List<object> supportlist)
	{
		List<BaseSupport> list = new List<BaseSupport>();
		foreach (object item in supportlist)
		{
			IDictionary itemdict = item as IDictionary;
			BaseSupport support = DictToObject(itemdict);
			list.Add(support);
		}
		return list;
	}
	
	private static BaseSupport DictToObject(IDictionary supportdict)
	{
		BaseSupport support = new BaseSupport();
		
		// Each field is set only when its key is present and non-null, so missing keys keep the
		// defaults (0 or null). Numbers go through ToString and int.Parse, so 12 or "12" both give
		// 12, while non-numeric text throws.
		if (supportdict.Contains("id") && supportdict["id"] != null)
			support.id = int.Parse(supportdict["id"].ToString());
		if (supportdict.Contains("index") && supportdict["index"] != null)
			support.index = int.Parse(supportdict["index"].ToString());
		if (supportdict.Contains("replyan") && supportdict["replyan"] != null)
			support.replyan = supportdict["replyan"].ToString();
		if (supportdict.Contains("word") && supportdict["word"] != null)
			support.word = supportdict["word"].ToString();
		if (supportdict.Contains("read_flg") && supportdict["read_flg"] != null)
			support.read_flg = int.Parse(supportdict["read_flg"].ToString());
		if (supportdict.Contains("reply_flg") && supportdict["reply_flg"] != null)
			support.reply_flg = int.Parse(supportdict["reply_flg"].ToString());
		if (supportdict.Contains("finish_flg") && supportdict["finish_flg"] != null)
			support.finish_flg = int.Parse(supportdict["finish_flg"].ToString());
		
		return support;
	}
}
