/*
 * Holds a player's daily interaction state: remaining feed, walk and award counts, a team space
 * count, the next reset time, the walk cooldown end and four pet toy slots holding shop item
 * UUIDs. SetData loads all of it from the playerinfo object of a server reply, and SetResetTime
 * and SetWalkCdTime update the two times from millisecond strings. The daily maxima and the reset
 * parameter are read lazily from game parameters and cached. The Left and able properties compare
 * the stored times with the current time on every read.
 */
using Util;

public class unitInteractiveData
{
    public const string MaxFeedKey = "InteractiveFeed";
    public const string MaxWalkKey = "InteractiveWalk";
    public const string DailyResetKey = "InteractiveResetTime";
    public const string PlayerInfo = "playerinfo";
    // Data:
    public int FeedCount = 0;
    public int WalkCount = 0;
    public int AwardCount = 0;
    public int TeamSpaceCount = 0;
    public string[] PetToySlots = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
    public System.DateTime ResetTime = DateTimeHelper.DateTimeNow;
    public System.DateTime WalkCdTime = DateTimeHelper.DateTimeNow;
    /// <summary>
    /// -1 marks a value not loaded yet; the getters below fetch it from game parameters on first
    /// read and keep it, though a parameter below 0 is fetched again on every read.
    /// </summary>
    private int _feedCountMax = -1;
    private int _walkCountMax = -1;
    private int _dailyResetTime = -1;

    /// <summary>
    /// Matches the four entries of PetToySlots; SetData and the slot checks use this constant,
    /// while the other slot methods use the array length.
    /// </summary>
    public const int PetToySlotCount = 4;
    public int GetToySlotId(string inUUID)
    {
        // An empty or null UUID returns -1 at once, so free slots, which hold empty strings, are
        // never reported as holding it.
        if (string.IsNullOrEmpty(inUUID)) return -1;

        for (int i = 0; i < PetToySlots.Length; i++)
        {
            if (PetToySlots[i] == inUUID)
            {
                return i;
            }
        }
        return -1;
    }
    public string GetToySlot(int inSlotId)
    {
        if (inSlotId >= PetToySlots.Length || inSlotId < 0) return string.Empty;

        return PetToySlots[inSlotId];
    }
    public bool SetToySlot(int inSlotId, string inShopItemUuid)
    {
        if (inSlotId >= PetToySlots.Length || inSlotId < 0) return false;

        // Any string may be stored, including an empty one to free the slot; the old value is
        // overwritten without a check.
        PetToySlots[inSlotId] = inShopItemUuid;

        return true;
    }
    public bool IsToSlotFree(int inSlotId)
    {
        if (inSlotId < 0 || inSlotId >= PetToySlotCount) return false;
        return string.IsNullOrEmpty(PetToySlots[inSlotId]);
    }
    public unitShopItem GetSlotShopItem(int inSlotId)
    {
        if (inSlotId < 0 || inSlotId >= PetToySlotCount) return null;
        unitShopItem result;
        string itemUuid = PetToySlots[inSlotId];
        if (string.IsNullOrEmpty(itemUuid))
        {
            result = null;
        }
        else
        {
            result = ManagerSave.Player.FindShopItem(itemUuid);
        }
        return result;
    }
    public int FeedCountMax
    {
        get
        {
            if (_feedCountMax < 0)
            {
                _feedCountMax = ManagerData.GameData.GetParameterInt(MaxFeedKey);
            }
            return _feedCountMax;
        }
    }
    public int WalkCountMax
    {
        get
        {
            if (_walkCountMax < 0)
            {
                _walkCountMax = ManagerData.GameData.GetParameterInt(MaxWalkKey);
            }
            return _walkCountMax;
        }
    }
    public int DailyResetTime
    {
        get
        {
            if (_dailyResetTime < 0)
            {
                // The parameter value is cast to int before it is cached.
                _dailyResetTime = (int)ManagerData.GameData.GetParameterValue(DailyResetKey);
            }
            return _dailyResetTime;
        }
    }
    public void SetData(JSONObject inJson)
    {
        FeedCount = inJson.GetIntValue(PlayerInfo, "player_interactive_feed");
        WalkCount = inJson.GetIntValue(PlayerInfo, "player_interactive_walk");
        AwardCount = inJson.GetIntValue(PlayerInfo, "player_interactive_award");
        ResetTime = DateTimeHelper.GetDateTime(inJson.GetStrValue(PlayerInfo, "player_interactive_time"));
        WalkCdTime = DateTimeHelper.GetDateTime(inJson.GetStrValue(PlayerInfo, "player_interactive_walk_cd"));
        for (int i = 0; i < PetToySlotCount; i++)
        {
            // Reads exactly PetToySlotCount entries of player_toy_layout by index, so the reply's
            // array needs at least that many.
            PetToySlots[i] = inJson[PlayerInfo]["player_toy_layout"][i].str;
        }
        TeamSpaceCount = inJson.GetIntValue(PlayerInfo, "player_interactive_count");
    }

    public void SetResetTime(string inStrMs)
    {
        ResetTime = DateTimeHelper.MsToDateTime(inStrMs);
    }
    public void SetWalkCdTime(string inStrMs)
    {
        WalkCdTime = DateTimeHelper.MsToDateTime(inStrMs);
    }

    public string LeftTimeString
    {
        get { return DateTimeHelper.SecondsToTimeString(LeftSeconds); }
    }
    public string LeftWalkCdString
    {
        get { return DateTimeHelper.SecondsToTimeString(LeftWalkCd); }
    }
    public int LeftSeconds
    {
        // Whole seconds until ResetTime; the cast drops the fraction, so 90.7 seconds left gives
        // 90, and the value turns negative once the time has passed.
        get { return (int)(ResetTime - DateTimeHelper.DateTimeNow).TotalSeconds; }
    }
    public int LeftWalkCd
    {
        get { return (int)(WalkCdTime - DateTimeHelper.DateTimeNow).TotalSeconds; }
    }

    public bool Feedable
    {
        get { return FeedCount > 0; }
    }
    public bool Walkable
    {
        // Walking needs a remaining walk and an elapsed cooldown; LeftWalkCd of 0 or less means
        // the cooldown is over.
        get { return WalkCount > 0 && LeftWalkCd <= 0; }
    }
    public bool Awardable
    {
        get { return AwardCount > 0; }
    }
}
