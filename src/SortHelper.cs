/*
 * Holds a fixed table of sort options for each list category and remembers, per ESortType, the
 * chosen option index and direction in PlayerPrefs. GetSortOptions picks the table for a category,
 * and Sort orders any list by reading the named properties of T through reflection. The first name
 * is the primary key, and each later name only decides between items that tie on every earlier
 * one. One direction applies to all keys. The saved index and direction are stored under the enum
 * name and under that name plus "_Dir".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SortOption
{
    public string Name = string.Empty;
    /// <summary>
    /// Names of public properties on the sorted type, compared in this order. Sort needs each name
    /// to exist on T, and each value must be comparable.
    /// </summary>
    public string[] FieldNames = { string.Empty };
}

public class SortHelper
{
    /// <summary>
    /// The position of an option in its list is the index that SetSortKind stores, so reordering or
    /// inserting entries changes what a saved index selects.
    /// </summary>
    public static List<SortOption> SortCharacters = new List<SortOption>
    {
        new SortOption {Name = "SortLevel", FieldNames = new[] {"Level", "DataID"}},
        new SortOption {Name = "SortAtk", FieldNames = new[] {"Atk"}},
        new SortOption {Name = "SortDef", FieldNames = new[] {"Def"}},
        new SortOption {Name = "SortSpeed", FieldNames = new[] {"Speed"}},
        new SortOption {Name = "SortHP", FieldNames = new[] {"HP"}},
        new SortOption {Name = "SortFeature", FieldNames = new[] {"Feature"}},
        new SortOption {Name = "SortProperty", FieldNames = new[] {"Property"}},
        new SortOption {Name = "SortFriendShip", FieldNames = new[] {"FriendShip"}},
    };

    public static List<SortOption> SortEquips = new List<SortOption>
    {
        new SortOption {Name = "SortStar", FieldNames = new[] {"Star", "AllExp", "CharacterID", "DataID"}},
        new SortOption
        {
            Name = "SortFavorite",
            FieldNames = new[] {"Favorite", "Star", "Property", "AllExp", "CharacterID", "DataID"}
        },
        new SortOption
        {
            Name = "SortFinalHP",
            FieldNames = new[] {"FinalHP", "Star", "Property", "AllExp", "CharacterID", "DataID"}
        },
        new SortOption
        {
            Name = "SortFinalAtk",
            FieldNames = new[] {"FinalAtk", "Star", "Property", "AllExp", "CharacterID", "DataID"}
        },
        new SortOption
        {
            Name = "SortFinalDef",
            FieldNames = new[] {"FinalDef", "Star", "Property", "AllExp", "CharacterID", "DataID"}
        },
        new SortOption
        {
            Name = "SortProperty",
            FieldNames = new[] {"Property", "Star", "AllExp", "CharacterID", "DataID"}
        },
    };

    public static List<SortOption> SortItems = new List<SortOption>
    {
        new SortOption {Name = "SortStar", FieldNames = new[] {"Star"}},
        new SortOption {Name = "SortFavorite", FieldNames = new[] {"Favorite"}},
        new SortOption {Name = "SortIsAttack", FieldNames = new[] {"IsAttack"}},
        new SortOption {Name = "SortIsAssist", FieldNames = new[] {"IsAssist"}},
    };

    public static List<SortOption> SortMaterials = new List<SortOption>
    {
        new SortOption {Name = "SortStar", FieldNames = new[] {"Star"}},
    };

    public static List<SortOption> SortFriends = new List<SortOption>
    {
        new SortOption {Name = "SortAtk", FieldNames = new[] {"Atk"}},
        new SortOption {Name = "SortTime", FieldNames = new[] {"Time"}},
    };

    /// <summary>
    /// Returns 0, the first option, when nothing has been saved for this type. The key is the
    /// enum's name, for example "SortEquip".
    /// </summary>
    public static int GetSortKind(ESortType inSortType)
    {
        return PlayerPrefs.GetInt(inSortType.ToString(), 0);
    }

    public static void SetSortKind(ESortType inSortTyper, int inKind)
    {
        PlayerPrefs.SetInt(inSortTyper.ToString(), inKind);
    }

    /// <summary>
    /// Concatenating the enum with a string calls its ToString, so the key is, for example,
    /// "SortEquip_Dir". Returns 0 when nothing is stored, and the caller casts that to
    /// ESortDirection.
    /// </summary>
    public static int GetSortDir(ESortType inSortType)
    {
        return PlayerPrefs.GetInt(inSortType + "_Dir", 0);
    }

    public static void SetSOrtDir(ESortType inSortType, ESortDirection inDir)
    {
        PlayerPrefs.SetInt(inSortType + "_Dir", (int) inDir);
    }

    /// <summary>
    /// Returns the shared static lists themselves, not copies, so any change a caller makes to them
    /// is seen everywhere. SortMix and unlisted types get a new empty list, which SortUI treats as
    /// having no option to cycle.
    /// </summary>
    public static List<SortOption> GetSortOptions(ESortType inType)
    {
        switch (inType)
        {
            case ESortType.SortCharacter:
                return SortCharacters;
            case ESortType.SortEquip:
                return SortEquips;
            case ESortType.SortItem:
                return SortItems;
            case ESortType.SortMaterial:
                return SortMaterials;
            case ESortType.SortMix:
                return new List<SortOption>();
            case ESortType.SortFriend:
                return SortFriends;
            default:
                return new List<SortOption>();
        }
    }

    /// <summary>
    /// A null input gives a new empty list. With zero or one item, or with no field names, the same
    /// list instance comes back unsorted; otherwise the result is a new list. Keys are boxed
    /// objects compared by the default comparer, so bools sort false before true in Asc.
    /// </summary>
    public static List<T> Sort<T>(List<T> inList, SortOption inOption, ESortDirection inDir)
    {
        if (inList == null)
            return new List<T>();
        if (inList.Count <= 1)
            return inList;
        if (inOption == null || inOption.FieldNames == null || inOption.FieldNames.Length == 0)
            return inList;
        IOrderedEnumerable<T> query;
        if (inDir == ESortDirection.Asc)
        {
            // GetProperty runs each time a key is read, so a misspelled field name only fails with
            // a null reference when the query is evaluated.
            query = inList.OrderBy(x => typeof (T).GetProperty(inOption.FieldNames[0]).GetValue(x, null));
            for (var i = 1; i < inOption.FieldNames.Length; ++i)
            {
                // The name is copied into a local so that each deferred lambda captures its own
                // value. Capturing the loop variable i would make every lambda see its final
                // value, which is past the end of the array.
                var name = inOption.FieldNames[i];
                query = query.ThenBy(x => typeof (T).GetProperty(name).GetValue(x, null));
            }
        }
        else
        {
            query = inList.OrderByDescending(x => typeof (T).GetProperty(inOption.FieldNames[0]).GetValue(x, null));
            for (var i = 1; i < inOption.FieldNames.Length; ++i)
            {
                var name = inOption.FieldNames[i];
                query = query.ThenByDescending(x => typeof (T).GetProperty(name).GetValue(x, null));
            }
        }
        // ToList runs the deferred query. LINQ ordering is stable, so items equal on every key
        // keep their input order.
        return query.ToList();
    }
}
