/*
 * Serializable hint name, prefab name and effect spawn position; Init resets them to empty strings
 * and None.
 */
using System;
using UnityEngine;

using ZalviMex;

[Serializable]
public struct SkillSettingData
{
    public string HintName;
    public string PrefabName;
    public eEffectSpawnPos eSpawnPos;

    public void Init()
    {
        HintName = PrefabName = string.Empty;
        eSpawnPos = eEffectSpawnPos.None;
    }
}
