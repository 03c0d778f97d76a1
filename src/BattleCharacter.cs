/*
 * Holds the battle scene's serializable data: character and position transforms, per-wave enemy
 * setup, ATB track geometry, skill effect round counting, and VFX id parsing.
 * BattleCharacters.Init collects each character's FightCharacter in array order and numbers it by
 * index. BattlePositionInfo lays an enemy list into a 3 by 2 grid of vertical slot and front/back
 * row, and tells each enemy its slot. SkillEffect sets a round count from the skill, and IsLast
 * counts it down once per call. VFXObj.Set splits an effect id string into fields that depend on
 * its kind.
 */
using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;

[System.Serializable]
public class BattleCharacters
{
  public Transform[] Characters = new Transform[0];
  public Transform[] _charPositions = new Transform[0];
  public Transform[] RunPos = new Transform[0];

  [ReadOnly][Inspect]
  public List<FightCharacter> FightChars = new List<FightCharacter>();  // init 的時後記得蒐集戰門中的角色

  [ReadOnly][Inspect]
  public List<FightCharacter> SortedFC = new List<FightCharacter>();  // 行動順序

  public UISprite[] _ATBIcons = new UISprite[0];

  #region Function
  public void Init()
  {
    for (int i = 0; i < Characters.Length; i++)
    {
      // Init appends without clearing, so FightChars[i] matches Characters[i] only when FightChars
      // starts empty; each Characters entry needs a FightCharacter component.
      FightChars.Add(Characters[i].GetComponent<FightCharacter>());
      // The ID is the array index cast to the enum, so inspector order decides each character's
      // ID.
      FightChars[i].BattleCharID = (E_BattleCharacterID)i;
    }
  }
  #endregion Function
}

public class BattlePositionInfo
{
  public FightCharacter[,] Players;  // [vertical, horizontal] player 是不需要更改的
  public FightCharacter[,] Enemies = new FightCharacter[3, 2];  // [vertical, horizontal]

  #region Function
  public void InitPlayers()
  {
    // Players stays null until InitPlayers runs, and it is 2 by 3, unlike the 3 by 2 enemy grid.
    Players = new FightCharacter[2, 3];
  }

  public void InitEnemies(List<FightCharacter> _data)
  {
    for (int i = 0; i < _data.Count; i++)
    {
      E_BattlePosHorinzontal horizontal = E_BattlePosHorinzontal.Front;
      int idx = i;
      // Entries 0 to 2 fill the front row at vertical 0 to 2, and entries 3, 4 and 5 fill the back
      // row in reverse: 3-1=2, 4-3=1, 5-5=0. A seventh entry keeps idx 6 and overruns the grid.
      if (i > 2)
      {
        horizontal = E_BattlePosHorinzontal.Back;

        if (i == 3) idx--;
        if (i == 4) idx -= 3;
        if (i == 5) idx -= 5;
      }

      E_BattlePosVertical vertical = (E_BattlePosVertical)idx;
      Enemies[idx, (int)horizontal] = _data[i];

      _data[i].SetBattleStatus(horizontal, vertical);
    }
  }
  #endregion Function
}

[System.Serializable]
public class OtherPosition
{
  public Transform CenterPos;                 // 戰場中心位置
  public Transform PlayerCenterPos;           // 玩家員隊伍的中心位置
  public Transform PlayerBackCenterPos;       // 玩家員隊伍的後排中心位置
  public Transform EnemyCenterPos;            // 敵方的中心位置
  public Transform EnemyBackCenterPos;        // 敵方的後排中心位置

  public Transform FriendOriPos;  // q版人物起始點
  public Transform FriendInPos;   // q版人物稍微靠近中間的位置
}

[System.Serializable]
public class BattleInfo
{
  public int CurWave;
  public int TotalWave;
  public E_BattleMode Mode;
  public WaveDetail _WaveDetail;    // 每個戰鬥所有的細部架構

  public List<WaveData> Waves = new List<WaveData>();

  #region Inner Class
  [System.Serializable]
  public class WaveDetail
  {
    public Transform PlayerWidget;
    public Transform EnemyWidget;
    public Transform[] BattleFields = new Transform[3];
  }

  #region Subclass
  public struct WaveData
  {
    [Inspect][ReadOnly]
    public int BossIdx;

    [Inspect][ReadOnly]
    public bool IsRun;

    [Inspect][ReadOnly]
    public bool IsTalk;

    [Inspect][ReadOnly]
    public string Text;

    [Inspect][ReadOnly]
    public List<unitCharacter> Enemies;

    [Inspect][ReadOnly]
    public List<unitEquip> _EnemyEquips;          // 這一波裡面敵方的裝備資訊

    [Inspect][ReadOnly]
    public List<E_GrowClass> _EnemyGrowClasses;

    [Inspect][ReadOnly]
    public int PreChatID;

    [Inspect][ReadOnly]
    public int AftChatID;

    [Inspect][ReadOnly]
    public List<unitAI> _EnemyAIs;

    [Inspect][ReadOnly]
    public List<float> _EnemyCharScales;

    /// <summary>
    /// Only these fields are reset; the equip, grow class, AI and scale lists keep their values, or
    /// stay null on a default struct. Being a struct, only the variable Init is called on changes.
    /// </summary>
    public void Init()
    {
      BossIdx = -1;
      IsRun = false;
      IsTalk = false;
      Text = string.Empty;
      Enemies = new List<unitCharacter>();
      PreChatID = -1;
      AftChatID = -1;
    }
  }
  #endregion Subclass
  #endregion Inner Class
}

[System.Serializable]
public struct ATBPosition
{
  public Transform StartPoint;
  public Transform EndPoint;
  public Transform AttackPoint;

  [Inspect][ReadOnly]
  public float _totalLength;
  #region Function
  public void CalLenght()
  {
    // Adding the absolute x values gives the start-to-end distance only when the points lie on
    // opposite sides of the parent's origin. For example, -200 and 300 give 500.
    _totalLength = Mathf.Abs(StartPoint.localPosition.x) + Mathf.Abs(EndPoint.localPosition.x);
  }
  #endregion Function
}

[System.Serializable]
public class SkillEffect
{
  public enum EffectType
  {
    BasicEffect,
    AddEffect,
  }

  public baseSkill Skill;
  public int Round;     // 這個技能總共會有幾個teltn (戰門回合為主)
  public EffectType Type;

  #region Function
  public void New(baseSkill _skill, EffectType _type, bool _isRunFirst = false, bool _useEffectRound = false)
  {
    Skill = _skill;
    Type = _type;

    // Passive skills use EffectRound, raised to 1 if it is zero or less. Other skills use
    // EffectRound only when _useEffectRound is set, and otherwise use 1.
    Round = _skill.SkillStartup == E_Skill_Startup.Passive ? (_skill.EffectRound <= 0 ? 1 : _skill.EffectRound) :
                                                           (_useEffectRound ? _skill.EffectRound : 1);

    // AddFunction skills override that count: type 2 uses SkillValue and type 3 uses 999, while
    // any other type keeps the count above.
    if (_skill.SkillKind == E_SkillKind.AddFunction)
    {
      switch (_skill.AddFunc.Type) {
        case 2:
          Round = _skill.SkillValue;
          break;
        case 3:
          Round = 999;        // buff.2 被動而已
          break;
      }
    }

    // A one-round effect can drop to 0 here, and IsLast then returns true on its first call.
    if (_isRunFirst) Round--;
  }

  public void AddRound(int _round)
  {
    Round += _round;
  }

  /// <summary>
  /// IsLast both tests and counts down. Round 3 returns false twice (3→2, 2→1), then true at 1
  /// without changing Round.
  /// </summary>
  public bool IsLast()
  {
    bool lastEffect = false;
    if (Round > 1)
    {
      Round--;
      lastEffect = false;
    }
    else
    {
      lastEffect = true;
    }

    return lastEffect;
  }
  #endregion Function
}

public struct VFXObj
{
  //string oriID 的讀取
  // _H  號碼前面的1-9
  // _L  號碼最前的數字，以及位置判斷

  public string OriID
  {
    get;
    set;
  }

  public E_VFXKind Kind
  {
    get;
    set;
  }

  public E_VFXType_H Type_H
  {
    get;
    set;
  }

  public E_VFXType_L Type_L
  {
    get;
    set;
  }

  public E_VFXMode Mode
  {
    get;
    set;
  }

  public int SubID      // VFX id的號碼 例如 0001中的01或者是0102中的02
  {
    get;
    set;
  }

  // LauncherVFX用來加速 暫時prefab裡面有寄設定週期
  public float Duration
  {
    get;
    set;
  }

  public bool LimitDirection
  {
    get;
    set;
  }

  public void Init()
  {
    OriID = string.Empty;
    Kind = E_VFXKind.HitEffect;
    Type_H = E_VFXType_H.Single;
    Type_L = E_VFXType_L.AtoI;
    Mode = E_VFXMode.Liner;
    SubID = 0;
    Duration = 0.0f;
    LimitDirection = false;
  }

  #region Function
  /// <summary>
  /// For HitEffect, "1005_L" gives Type_H 0 (1-1), SubID 5 and LimitDirection true. Non-digits make
  /// int.Parse throw, and other kinds set only OriID and Kind.
  /// </summary>
  public void Set(string _id, E_VFXKind _kind)
  {
    string subStr = string.Empty;

    OriID = _id;
    Kind = _kind;
    switch (Kind)
    {
      case E_VFXKind.HitEffect:

        subStr = OriID.Substring(0, 1);
        Type_H = (E_VFXType_H)(int.Parse(subStr) - 1);      // VFXType_H 是從0開始

        subStr = OriID.Substring(1, 3);
        SubID = int.Parse(subStr);

        subStr = OriID.Substring(OriID.Length - 2);
        LimitDirection = (subStr.Equals("_L") || subStr.Equals("_R"));
        break;

      case E_VFXKind.LaunchEffect:

        // The suffix is checked first so the length test allows for its two characters. A short id
        // gets a leading zero: "12305" becomes "012305", giving Type_L 0, Mode 1, Duration
        // 23/10=2.3 and SubID 5.
        subStr = OriID.Substring(OriID.Length - 2);
        LimitDirection = (subStr.Equals("_L") || subStr.Equals("_R"));
        if (OriID.Length < (LimitDirection ? 8 : 6))
          OriID = string.Format("0{0}", OriID);

        subStr = OriID.Substring(0, 1);
        Type_L = (E_VFXType_L)(int.Parse(subStr));

        subStr = OriID.Substring(1, 1);
        Mode = (E_VFXMode)(int.Parse(subStr));

        subStr = OriID.Substring(2, 2);
        Duration = float.Parse(subStr) / 10;

        subStr = OriID.Substring(4, 2);
        SubID = int.Parse(subStr);
        break;
    }
  }
  #endregion Function
}
