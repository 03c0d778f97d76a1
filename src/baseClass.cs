/*
 * Defines growth-table rows, each holding the Level, Exp and stat values for one level, and a
 * container that pairs a growth class with its list of rows. InitRecover post-processes a loaded
 * list so each row also carries the running total of Exp up to and including it.
 */
using System;
using System.Collections.Generic;
using Util;
/// <summary>
/// 成長Class單位基礎資料
/// </summary>
public struct baseClassList
{
    public int Level { get; set; }
    public int Exp { get; set; }
    public int HP { get; set; }
    public int Atk { get; set; }
    public int Def { get; set; }
    public int Recover { get; set; }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        Level = 0;
        Exp = 0;
        HP = 0;
        Atk = 0;
        Def = 0;
        Recover = 0;
    }
    /// <summary>
    /// JSON初始化
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();
        Level = _json["Level"].IntNum;
        Exp = _json["Exp"].IntNum;
        HP = _json["HP"].IntNum;
        Atk = _json["Atk"].IntNum;
        Def = _json["Def"].IntNum;
    }
    /// <summary>
    /// 計算可返還經驗
    /// </summary>
    /// <param name="inList"></param>
    public static void InitRecover(List<baseClassList> inList)
    {
        // Writes a running sum of Exp into each row: Exp 100, 150, 200 gives Recover 100, 250,
        // 450. Rows are structs, so each changed copy must be stored back into the list; a null
        // list is ignored.
        if (inList == null) return;
        int Recover = 0;
        for (int i = 0; i < inList.Count; i++)
        {
            baseClassList item = inList[i];
            if (i == 0)
            {
                Recover = item.Exp;
            }
            else
            {
                Recover += item.Exp;
            }
            item.Recover = Recover;
            inList[i] = item;
        }
    }

    /// <summary>
    /// Returns true when the enum member's name contains "Equip", so the result depends on naming
    /// rather than numeric value.
    /// </summary>
    public static bool IsEquipClass(E_GrowClass inType)
    {
        return inType.ToString().Contains("Equip");
    }
}

/// <summary>
/// 成長Class基礎資料
/// </summary>
public struct baseClass
{
    /// <summary>
    /// 類型
    /// </summary>
    public E_GrowClass Class { get; set; }
    /// <summary>
    /// 成長列表
    /// </summary>
    public List<baseClassList> ClassList { get; set; }
    public void Init()
    {
        ClassList = new List<baseClassList>();
    }
}

/// <summary>
/// Class 玩家資料
/// </summary>
public class unitClass
{
}
