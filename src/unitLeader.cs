/*
 * Declares two plain data structs for leader cards: baseLeader, serializable, with display text, a
 * prefab name and a hint flag, and LeaderSkillData, a typed skill with a name, parameters and a
 * counter.
 */
using UnityEngine;
[System.Serializable]
public struct baseLeader//隊長卡片基礎數據
{
	public string Description;
	public string PrefabName;
	public bool StartShowHint;

	public void Init()
	{
		Description = string.Empty;
		PrefabName = string.Empty;
		StartShowHint = false;
	}

}

public struct LeaderSkillData
{
	public eLeaderSkill eType;
	public string Name;//名稱
	public float[] Parameter;//參數
	public int Counter;//計數器

	public void Init()
	{
		eType = eLeaderSkill.None;
		Name = string.Empty;
		Parameter = new float[3];
		Counter = 0;
	}

	public void Init(eLeaderSkill inType,string inTitle,float[] inPara)
	{
		 eType = inType;
		 Name = inTitle;
		 // Keeps the caller's inPara array itself, not a copy, and Counter starts again at 0.
		 Parameter = inPara;
		 Counter = 0;
	}
}
