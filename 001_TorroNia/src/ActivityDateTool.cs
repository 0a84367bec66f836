/*
 * Parses schedule strings built from bracketed groups into weekday lists and time spans, or into a
 * readable date range. All three methods split the input with the shared regex, strip the brackets
 * and then pick matches by position. GetLimitTime and GetTime read weekdays from the fourth group
 * and times from the fifth. GetSeasonTime reads year, month and day from the first three groups.
 * Times are whole numbers of seconds turned into TimeSpan values.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace TorroNia
{
public class ActivityDateTool
{
	/// <summary>
	/// Result of GetLimitTime; weeks stays null when the weekday group is empty.
	/// </summary>
	public class LimitTimeData
	{
		public List<int> weeks = null;
		public List<LimitTime> limitTimes = null;
	}

	/// <summary>
	/// Result of GetTime, holding single points in time instead of start and end pairs.
	/// </summary>
	public class TimeData
	{
		public List<int> weeks = null;
		public List<TimeSpan> times = null;
	}

	public struct LimitTime
	{
		public TimeSpan startTime;
		public TimeSpan endTime;
	}

	/// <summary>
	/// The match is lazy, so "[1][2]" yields two matches rather than one spanning both.
	/// </summary>
	public static readonly Regex regex = new Regex(@"\[.*?\]",  RegexOptions.IgnoreCase);

	/// <summary>
	/// 根式"[3-6][15:35-12:55,20:25-22:55][17：20-18：30]"等周锁时间
	/// 周六：03,周日：01 Int
	/// </summary>
	public static LimitTimeData GetLimitTime(string m_limit_time)
	{
		// The input must hold at least five bracketed groups, since indexes 3 and 4 are read
		// before any check.
		MatchCollection mc = regex.Matches(m_limit_time);
		string time = mc[4].Value.Replace("[", string.Empty).Replace("]", string.Empty);
		if (!string.IsNullOrEmpty(time))
		{
			LimitTimeData data = new LimitTimeData ();
			string week = mc [3].Value.Replace("[", string.Empty).Replace("]", string.Empty);
			if (!string.IsNullOrEmpty(week)) 
			{
				data.weeks = new List<int> ();
				string[] strWeek = week.Split (new char[]{ ',' });
				// A comma list is parsed item by item, skipping items that are not integers;
				// otherwise the group is a dash range or a single number.
				if (strWeek.Length > 0 && week.Contains (",")) 
				{
					foreach (string s in strWeek) 
					{
						int i;
						if (int.TryParse (s, out  i)) {
							data.weeks.Add (i);
						}
					}
				} 
				else 
				{
					strWeek = week.Split (new char[]{ Convert.ToChar ("-") });
					if (strWeek.Length == 2) 
					{
						// Range ends use int.Parse, so a non-numeric end throws; "3-6" gives 3, 4,
						// 5, 6, and a reversed range such as "6-3" adds nothing.
						int fromWeek = int.Parse (strWeek [0]);
						int toWeek = int.Parse (strWeek [1]);
						for (int i = fromWeek; i <= toWeek; i++) {
							data.weeks.Add (i);
						}
					}
					else if(strWeek.Length == 1)
					{
						int i;
						if (int.TryParse (strWeek [0], out i)) 
						{
							data.weeks.Add (i);
						}
					}
				}
			}
			string[] strTime = time.Split(new char[]{','});
			data.limitTimes = new List<LimitTime> ();
			foreach (string s in strTime) 
			{
				// Each entry needs exactly one dash or it is skipped; both bounds are integer
				// seconds, so "54000-57600" becomes 15:00 to 16:00, and a bound that does not
				// parse stays at zero.
				string[] time2 = s.Split (new char[]{ Convert.ToChar ("-") });
				if (time2.Length == 2) 
				{
					LimitTime lt = new LimitTime ();
					int ti;
					if (int.TryParse (time2 [0], out  ti)) {
						lt.startTime = new TimeSpan (0, 0, ti);
					}
					int t2;
					if (int.TryParse (time2 [1], out  t2)) {
						lt.endTime = new TimeSpan (0, 0, t2);
					}
					data.limitTimes.Add (lt);
				}
			}

			return data;
		}
		// An empty fifth group such as "[]" gives null even when weekdays are present.
		return null;
	}

	/// <summary>
	/// 根式"[2012][9][26]-[2012][9][28]"等获取多促销活动起始时间
	/// 0:2012年9月26日，1:2012年9月28日
	/// </summary>
	public static string GetSeasonTime(string m_time)
	{
		MatchCollection mc = regex.Matches(m_time);
		// Each of the first three groups holds one value or a "start-end" pair; a single value
		// serves as both ends.
		string year = mc[0].Value.Replace("[", string.Empty).Replace("]", string.Empty);
		string month = mc[1].Value.Replace("[", string.Empty).Replace("]", string.Empty);
		string day = mc[2].Value.Replace("[", string.Empty).Replace("]", string.Empty);
		int nYear = 0;
		int nEndYear = 0;
		int nMonth = 0;
		int nEndMonth = 0;
		int nDay = 0;
		int nEndDay = 0;
		if (!string.IsNullOrEmpty(year))
		{
			// int.Parse throws on a non-numeric part, and a group with more than one dash leaves
			// the end value at zero.
			string[] times = year.Split(new char[] { Convert.ToChar("-") });
			nYear = int.Parse(times[0]);
			if (times.Length == 1)
			{
				nEndYear = nYear;
			}
			else if (times.Length == 2)
			{
				nEndYear = int.Parse(times[1]);
			}
		}
		if (!string.IsNullOrEmpty(month))
		{
			string[] times = month.Split(new char[] { Convert.ToChar("-") });
			nMonth = int.Parse(times[0]);
			if (times.Length == 1)
			{
				nEndMonth = nMonth;
			}
			else if (times.Length == 2)
			{
				nEndMonth = int.Parse(times[1]);
			}
		}
		if (!string.IsNullOrEmpty(day))
		{
			string[] times = day.Split(new char[] { Convert.ToChar("-") });
			nDay = int.Parse(times[0]);
			if (times.Length == 1)
			{
				nEndDay = nDay;
			}
			else if (times.Length == 2)
			{
				nEndDay = int.Parse(times[1]);
			}
		}
		// Zero parts are dropped, so an empty group leaves its unit out of both halves;
		// "[2012][9][26-28]" gives "2012年9月26日-2012年9月28日".
		string sYear = nYear > 0 ? nYear + "年" : "";
		string sMonth = nMonth > 0 ? nMonth + "月" : "";
		string sDay = nDay > 0 ? nDay + "日" : "";
		string sEndYear = nEndYear > 0 ? nEndYear + "年" : "";
		string sEndMonth = nEndMonth > 0 ? nEndMonth + "月" : "";
		string sEndDay = nEndDay > 0 ? nEndDay + "日" : "";
		return sYear + sMonth + sDay + "-" + sEndYear + sEndMonth + sEndDay;
	}

	/// <summary>
	/// 根式"[1][07:00,11:00,12:00-12:55][15:35-16:35]"等返回time周的中时间
	/// 周六：6,周日：0
	/// </summary>
	public static TimeData GetTime(string m_time)
	{
		MatchCollection mc = regex.Matches(m_time);
		string strTime = mc[4].Value.Replace("[", string.Empty).Replace("]", string.Empty);
		if (!string.IsNullOrEmpty(strTime))
		{
			TimeData data = new TimeData ();
			string week = mc [3].Value.Replace("[", string.Empty).Replace("]", string.Empty);
			if (!string.IsNullOrEmpty(week)) 
			{
				data.weeks = new List<int> ();
				string[] strWeek = week.Split (new char[]{ ',' });
				// Comma-separated weekdays are read, a single day as a list of one. A dash range
				// leaves weeks as an empty list, not null.
				if (strWeek.Length > 0) 
				{
					foreach (string s in strWeek) 
					{
						int i;
						if (int.TryParse (s, out  i)) {
							// 7 is folded to 0, so either value is stored as 0.
							if(i == 7)
							{
								i = 0;
							}
							data.weeks.Add (i);
						}
					}
				} 
			}
			string[] times = strTime.Split(new char[]{','});
			data.times = new List<TimeSpan> ();
			// Unlike GetLimitTime, each comma item is a single integer count of seconds; items
			// that do not parse, such as "12:00-12:55", are dropped.
			foreach (string s in times) 
			{
				int i;
				if (int.TryParse (s, out  i)) 
				{
					TimeSpan ts = new TimeSpan (0, 0, i);
					data.times.Add (ts);
				}
			}

			return data;
		}
		return null;
	}
}
}
