/*
 * Holds one add-function record. NewAddFunc looks up the data by ID and keeps the JSON, and the
 * three read-only properties read baseValue, chances and buff from it. If the lookup returns null,
 * only a fresh info object is set, and the stored JSON stays the empty one created at
 * construction.
 */
using System;

/// <summary>
/// 角色數值設定
/// </summary>
public class _baseAddFunc
{

    //角色天賦基本設定
    private JSONObject _base = new JSONObject();

    // 設定單位屬性
    public _baseInfo AddFuncInfo { get; set; }

    
    public E_AddFuncType FuncType { get; set; }

    //上次使用天賦技能時間
    public DateTime JoinTime { get; set; }
    

    #region SETTIN

    // 初始載入怪物天賦
    public void NewAddFunc(string _DataID)
    {
        AddFuncInfo = new _baseInfo();
        AddFuncInfo.SSID = string.Empty;

        JSONObject data = Sys_Data.FindOneByID(E_Data.AddFunc, _DataID);
        if (data == null)
        {
            return;
        }

        SetAddFunc(data);
        _base = data;
        AddFuncInfo.DataID = _DataID;
        AddFuncInfo.SSID = string.Empty;
    }

    public void SetAddFunc(JSONObject _json)
    {
    }

    #endregion

    public int BaseAtk { get { int result = 0; result = _base["baseValue"].IntNum; return result; } }

    public int Chances { get { int result = 0; result = _base["chances"].IntNum; return result; } }

    public float Buff { get { float result = 0; result = _base["buff"].n; return result; } }
}
