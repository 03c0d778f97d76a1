using UnityEngine;

/// <summary>
/// What the game keeps in memory between scenes: the battle being entered or left
/// (NewBattleCache) and the area the event scene shows (EventCache). Partial so the older battle
/// controller's cache can sit beside them.
/// </summary>
public partial class ManagerTempInfo
{
	static readonly ManagerTempInfo temp = new ManagerTempInfo();

	public static ManagerTempInfo Temp
	{
		get { return temp; }
	}

	/// <summary>A field, as callers change the struct in place.</summary>
	public NewBattleCache NewBattleCache;

	public SceneryCache EventCache = new SceneryCache();

	ManagerTempInfo()
	{
		NewBattleCache.Init();
	}

	/// <summary>
	/// The area (scenery) the event scene loads, set before changing to it. SaveCache marks in
	/// PlayerPrefs that the player left that area for a battle; the event scene clears the mark
	/// when it comes back.
	/// </summary>
	public class SceneryCache
	{
		public const string PrefKey = "EventCache";

		public string SceneryName = string.Empty;
		/// <summary>Set when the player travels to an area.</summary>
		public bool FlagGot;

		public void Init()
		{
			SceneryName = string.Empty;
			FlagGot = false;
		}

		public void Set(string inSceneryName)
		{
			SceneryName = inSceneryName;
		}

		public void SaveCache()
		{
			PlayerPrefs.SetString(PrefKey, SceneryName);
		}

		public bool CacheExist()
		{
			return PlayerPrefs.HasKey(PrefKey);
		}

		public void ClearCache()
		{
			PlayerPrefs.DeleteKey(PrefKey);
		}
	}
}
