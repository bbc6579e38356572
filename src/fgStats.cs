/*
 * Keeps named statistics in memory and persists each one through fgStorage.statistics as
 * "best%type%sort". Each statistic has a type, which controls formatting, and a sort rule, which
 * decides how new values fold into the best. Load reads stored entries lazily, once. Set creates
 * an entry when needed, updates best and last, flags records and saves. Reading the last value or
 * the record flag marks it viewed, so the next Set starts a fresh session of "last" values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used for storing and retrieving statistics during your game in a highscore list.
/// The highscore data will continue to be saved to PlayerPrefs and kept for each session
/// </summary>
public static class fgStats {

	public enum TYPE{
		TIME,
		FLOAT,
		INT
	}
	
	public enum SORT{
		ACCUMULATE,
		MAX,
		MIN
	}
	
	private static Dictionary<string,StatsUnit> _stats = new Dictionary<string, StatsUnit>();
	private static bool _hasLoaded = false;
	
	private static void Load()
	{
		if (_hasLoaded)
			return;
		
		// The flag is set before the loop because Add calls Has, which calls Load, and would
		// otherwise recurse.
		_hasLoaded = true;
		foreach (KeyValuePair<string,string> mKeyValue in fgStorage.statistics.GetAll())
		{
			// For example, "12.5%0%1" parses to best 12.5, type TIME and sort MAX.
			string[] mTriData = mKeyValue.Value.Split(new char[]{'%'});
			float mValue = float.Parse(mTriData[0]);
			TYPE mType = (TYPE)(int.Parse(mTriData[1]));
			SORT mSort = (SORT)(int.Parse(mTriData[2]));
			// Saving is skipped here because the value came from storage.
			Add(mKeyValue.Key, mType, mSort, mValue, false);
		}
	}
	
	private static void Save(string pID)
	{
		if (!Has(pID))
			return;
		
		StatsUnit mHigscoreUnit = GetStatsUnit(pID);
		string mTriData = string.Empty;
		// Only best, type and sort persist; last, isRecord and the view flags live in memory only.
		mTriData += mHigscoreUnit.best;
		mTriData += "%";
		mTriData += (int)mHigscoreUnit.type;
		mTriData += "%";
		mTriData += (int)mHigscoreUnit.sort;
		
		fgStorage.statistics.Set(pID, mTriData, true);
	}

	private class StatsUnit
	{
		public TYPE type;
		public SORT sort;
		
		public float best;
		public float last;
		public bool isRecord = false;
		public bool hasViewedLast = false;
		public bool hasLast = false;
		
		public string BestToString()
		{
			return ToString(best, type);
		}
		
		public string LastToString()
		{
			return ToString(last, type);
		}
		
		public static string ToString(float value, TYPE pType)
		{
			
			switch(pType)
			{
			case TYPE.TIME:
				// For example, 125.7 gives minutes 2 and seconds 5, shown as "02:05"; minutes are
				// not wrapped into hours.
				int mMinutes = Mathf.FloorToInt(value/60f);
				int mSeconds = Mathf.FloorToInt(value-mMinutes*60);
				string mTime = mMinutes < 10 ? "0"+mMinutes.ToString() : mMinutes.ToString();
				mTime += ":";
				mTime += mSeconds < 10 ? "0"+mSeconds.ToString() : mSeconds.ToString();
				return mTime;
			case TYPE.FLOAT:
				return string.Empty + value;
			case TYPE.INT:
				return string.Empty +  Mathf.RoundToInt(value);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// This leaves hasViewedLast, type and sort untouched.
		/// </summary>
		public void Reset()
		{
			best = 0;
			last = 0;
			isRecord = false;
			hasLast = false;
		}
	}
	
	private static void Add(string pID, TYPE pType, SORT pSort, float pValue)
	{
		Add(pID, pType, pSort, pValue, true);
	}
	
	private static void Add(string pID, TYPE pType, SORT pSort, float pValue, bool pSave)
	{
		// An existing ID keeps the type and sort it was created with, so later Set calls cannot
		// change them.
		if (Has(pID))
			return;
		
		StatsUnit mHighscoreUnit = new StatsUnit();
		mHighscoreUnit.type = pType;
		mHighscoreUnit.sort = pSort;
		mHighscoreUnit.best = pValue;
		_stats.Add(pID, mHighscoreUnit);
		
		if (pSave)
		{
			Save(pID);
		}
	}
	
	public static void Set(string pID, float pValue, TYPE pType, SORT pSort)
	{
		Load();
		// Checked before Add because Add saves the new entry; this records whether a stored best
		// existed, so MIN does not compare against the placeholder 0.
		bool mHasBest = fgStorage.statistics.Has(pID);
		Add(pID, pType, pSort, 0);
		
		StatsUnit mStat = GetStatsUnit(pID);
		
		// Once last was read, the next value starts a new session instead of combining with the
		// old one.
		if (mStat.hasViewedLast)
		{
			mStat.last = 0;
			mStat.isRecord = false;
			mStat.hasViewedLast = false;
			mStat.hasLast = false;
		}
				
		float mBestBeforeChanged = mStat.best;
		
		switch(mStat.sort)
		{
		case SORT.ACCUMULATE:
			// Only positive values grow the total: a best of 10 becomes 15 after adding 5 and
			// stays 10 after adding -3. last keeps the session's largest single value.
			mStat.best = Mathf.Max(mStat.best, mStat.best +  pValue);
			mStat.last = Mathf.Max(mStat.last, pValue);
			break;
		case SORT.MAX:
			mStat.best = Mathf.Max(mStat.best, pValue);
			mStat.last = Mathf.Max(mStat.last, pValue);
			break;
		case SORT.MIN:
			// A first value of 42 becomes both best and last; after that, 30 replaces both and 50
			// changes neither.
			mStat.best = mHasBest ? Mathf.Min(mStat.best, pValue) : pValue;
			mStat.last = mStat.hasLast ? Mathf.Min(mStat.last, pValue) : pValue;
			break;
		}
		mStat.hasLast = true;
		
		// Any change to best counts as a record, including the first value of a new statistic
		// unless that value is 0.
		if (mBestBeforeChanged != mStat.best)
		{
			// This was a new record!
			mStat.isRecord = true;
		}
		
		Save(pID);
	}
	
	public static bool Has(string pID)
	{
		Load();
		return _stats.ContainsKey(pID);
	}
	
	private static StatsUnit GetStatsUnit(string pID)
	{
		if (!Has(pID))
			return null;
		
		return _stats[pID];
	}
	
	public static string GetBest(string pID)
	{
		if (!Has(pID))
			return string.Empty;
		
		StatsUnit mStat = GetStatsUnit(pID);
		return mStat.BestToString();
	}
	
	public static string GetLast(string pID)
	{
		if (!Has(pID))
			return string.Empty;

		StatsUnit mStat = GetStatsUnit(pID);
		// Reading marks the value as viewed, so the next Set resets the session.
		mStat.hasViewedLast = true;
		return mStat.LastToString();
	}
	
	public static bool IsRecord(string pID)
	{
		if (!Has(pID))
			return false;
			
		StatsUnit mStat = GetStatsUnit(pID);
		mStat.hasViewedLast = true;
		return mStat.isRecord;
	}
	
	public static List<string> GetAll()
	{
		Load ();
		return new List<string>(_stats.Keys);
	}

	public static void Reset()
	{
		// Entries stay in the dictionary with zeroed values, while the persisted data is deleted.
		foreach (KeyValuePair<string,StatsUnit> mKeyValue in _stats)
		{
			mKeyValue.Value.Reset();
		}
			
		fgStorage.statistics.Delete();
	}
}
