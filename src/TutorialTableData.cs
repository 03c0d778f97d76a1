/*
 * Describes one tutorial table row and keeps a lazily built map from every tutorial flag to its
 * own table source. Each flag reads the file named by GetTableFileName, and rows are keyed by
 * their Id as text. MutilDataSource builds all sources on first access, and Init only touches it
 * to force that.
 */
using Obrivel.Excel;
using UGui;
using UnityEngine;
using System.Collections.Generic;
using Util;
using System;

public class TutorialTableData
{
	/// <summary>
	/// Within this class only GetTableData assigns this, so rows taken straight from Datas or
	/// GetTableDatasAfterId are not given a flag here.
	/// </summary>
	public E_TutorialFlag Flag
    {
        get;
        protected set;
    }
	
    private static Dictionary<E_TutorialFlag, TableDataSource<TutorialTableData>> _stMutilDataSource;
    public int Id;
    public string Event = string.Empty;
    public int SaveProgress;
    public string MessageKey = string.Empty;
    public string MessageAlign = string.Empty;
    /// <summary>
    /// Only the exact, case-sensitive text "Right" gives Right; empty or any other text, such as
    /// "right", gives Left.
    /// </summary>
    public ETutorialAlign TutorialMessageAlign { get { return MessageAlign == "Right" ? ETutorialAlign.Right : ETutorialAlign.Left; } }
    public int IntParam;
    public bool AutoHide;
    public bool AutoNext;
    public float WaitSec;

    public bool HideDark;
    public bool ByPassButtonDisable;
    public bool FindChildButton;
    public bool HideSourceButton;

    public string HighlightAlign = string.Empty;
    /// <summary>
    /// The default is the opposite of TutorialMessageAlign: only "Left" gives Left, so an empty
    /// HighlightAlign gives Right.
    /// </summary>
    public ETutorialAlign TutorialHighlightAlign { get { return HighlightAlign == "Left" ? ETutorialAlign.Left : ETutorialAlign.Right; } }

    public bool KeepMessageBoard;
    public string GameEvent = string.Empty;
	public string TagName = string.Empty;

    private static System.Collections.Generic.Dictionary<E_TutorialFlag, int> _lastIds = new System.Collections.Generic.Dictionary<E_TutorialFlag, int>();

    public static string GetTableFileName(E_TutorialFlag inFlag)
    {
        // For example, a flag named Intro gives "TutorialTableData_Intro".
        return "TutorialTableData" + "_" + inFlag.ToString();
    }

    public static Dictionary<E_TutorialFlag, TableDataSource<TutorialTableData>> MutilDataSource
    {
        get
        {
            if (_stMutilDataSource == null)
            {
                _stMutilDataSource = new Dictionary<E_TutorialFlag, TableDataSource<TutorialTableData>>();
                E_TutorialFlag[] values = EnumHelper.GetValues<E_TutorialFlag>();

                foreach (E_TutorialFlag item in values)
                {
                	_lastIds[item] = 0;
                    // Each source gets the file name, GetKey for row keys, and a callback that
                    // logs the file name and parsed row count.
                    _stMutilDataSource[item] = new TableDataSource<TutorialTableData>(GetTableFileName(item), GetKey,
                    (inData) =>
                    {
                        Debug.Log("Parse file:" + inData.FileName + " ,Count:" + inData.Datas.Count);
                    });
                }
            }
            return _stMutilDataSource;
        }
    }

    public static void Init()
    {
        Dictionary<E_TutorialFlag, TableDataSource<TutorialTableData>> tables = MutilDataSource;
    }

    public static TableDataSource<TutorialTableData> GetDataSource(E_TutorialFlag inFlag)
    {
        return MutilDataSource[inFlag];
    }

    public static string GetKey(TutorialTableData inData)
    {
        return inData.Id.ToString();
    }

    public static TutorialTableData GetTableData(E_TutorialFlag inFlag, int inId)
    {
        TutorialTableData data;
        // Keys come from Id.ToString(), matching GetKey, so id 5 looks up "5"; a missing id leaves
        // data null and null is returned.
        MutilDataSource[inFlag].DataMaps.TryGetValue(inId.ToString(), out data);
        if (data != null)
        {
            data.Flag = inFlag;
        }
        return data;
    }

    public static List<TutorialTableData> GetTableDatasAfterId(E_TutorialFlag inFlag, int inId)
    {
        // Keeps rows whose Id is strictly greater than inId, so inId 3 returns Ids 4 and up, in
        // Datas order.
        return MutilDataSource[inFlag].Datas.FindAll(x => { return x.Id > inId; });
    }

    public static int GetLastId(E_TutorialFlag inFlag)
    {
        // Returns the number of parsed rows for the flag, not an Id read from them.
        return MutilDataSource[inFlag].Datas.Count;
    }

}
