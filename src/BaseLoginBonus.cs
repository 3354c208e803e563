using System.Collections.Generic;

/// <summary>
/// The day's login bonus from login/getLoginBonus.php: the sheet of daily bonuses with today's
/// place on it, the bonuses for the total number of login days reached today (sum), and the
/// counts of login days.
/// </summary>
public class BaseLoginBonus
{
	// Login days in all.
	public int sum_day;
	// Login days on this sheet.
	public int sheet_day;
	// Today's place on the sheet, from 1.
	public int sheet_today;
	public List<BaseBonus> sheet = new List<BaseBonus>();
	public List<BaseBonus> sum = new List<BaseBonus>();

	public BaseBonus TodayBonus
	{
		get { return sheet_today >= 1 && sheet_today <= sheet.Count ? sheet[sheet_today - 1] : null; }
	}

	// Tomorrow's bonus, when the sheet goes on.
	public BaseBonus NextBonus
	{
		get { return sheet_today >= 0 && sheet_today < sheet.Count ? sheet[sheet_today] : null; }
	}

	/// <summary>
	/// The bonus in the reply, or null when there is none today (result false, or no sheet).
	/// </summary>
	public static BaseLoginBonus JsonToObject(string json)
	{
		Dictionary<string, object> entry = JsonHelper.GetEntry(json) as Dictionary<string, object>;
		List<object> sheet = JsonHelper.GetList(entry, "sheet");
		if (sheet == null || sheet.Count == 0)
		{
			return null;
		}
		BaseLoginBonus bonus = new BaseLoginBonus();
		bonus.sum_day = JsonHelper.GetInt(entry, "sum_day");
		bonus.sheet_day = JsonHelper.GetInt(entry, "sheet_day");
		bonus.sheet_today = JsonHelper.GetInt(entry, "sheet_today");
		for (int i = 0; i < sheet.Count; i++)
		{
			BaseBonus day = BaseBonus.DictToObject(sheet[i] as Dictionary<string, object>);
			// Days up to today have been given; today's is being given now.
			day.Checked = i < bonus.sheet_today;
			day.IsToday = i == bonus.sheet_today - 1;
			bonus.sheet.Add(day);
		}
		List<object> sum = JsonHelper.GetList(entry, "sum");
		if (sum != null)
		{
			foreach (object item in sum)
			{
				bonus.sum.Add(BaseBonus.DictToObject(item as Dictionary<string, object>));
			}
		}
		return bonus;
	}
}
