/*
 * Holds a shop record with its list of goods. Init(JSONObject) first resets the record, which also
 * creates a fresh Goods list, then reads ID, Name and Enable and parses each element of the Goods
 * array into a baseGoods added to that list. unitShop is an empty class.
 */
using System.Collections.Generic;

public struct baseShop
{
    public int ID { get; set; }

    public string Name { get; set; }

    public List<baseGoods> Goods { get; set; }

    public bool Enable { get; set; }

    /// <summary>
    /// 初期値
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        Goods = new List<baseGoods>();
        Enable = false;
    }

    /// <summary>
    /// 初期値
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();

        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;

        baseGoods info;
        for (int i = 0; i < _json["Goods"].Count; i++)
        {
            info = new baseGoods();
            info.Init(_json["Goods"][i]);
            Goods.Add(info);
        }

        Enable = _json["Enable"].b;
    }
}


/// <summary>
/// 动态数据
/// </summary>
public class unitShop
{
    public unitShop()
    {
        
    }

}
