/*
 * Holds a tip's text and icon name, reset to empty strings and then filled from the JSON keys Tip
 * and Icon.
 */
using UnityEngine;

public struct baseTips
{
    public string TipIcon { get; set; }

    public string TipInfo { get; set; }

    public void Init()
    {
        TipIcon = string.Empty;

        TipInfo = string.Empty;
    }

    public void Init(JSONObject _json)
    {
        Init();
        TipInfo = _json["Tip"].str;
        TipIcon = _json["Icon"].str;

    }
}
