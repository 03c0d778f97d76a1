namespace ZalviMex
{
    /// <summary>
    /// Skills table, CamShakeType. ZeroClock to LeftUp are directions clockwise from 12 o'clock.
    /// </summary>
    public enum eCameraShakeType
    {
        None,
        ZeroClock, RightUp, Right, RightDown, Down, LeftDown, Left, LeftUp,
        ShakeRandom, Punch,
        UpDownSmall, UpDownNormal, UpDownBig,
        LeftRightSmall, LeftRightNormal, LeftRightBig,
        SlantingSmall, SlantingNormal, SlantingBig,
        ShakeRandomBig,
    }

    /// <summary>CTBSystem states.</summary>
    public enum eBattleStatus
    {
        WAITING, STARTROUND, PROGRESS, PICKTARGET, PERFORM, ENDROUND,
    }

    /// <summary>Skills table SpawnPositionType, SkillSetting eSpawnPos: None is the fighter's feet.</summary>
    public enum eEffectSpawnPos
    {
        None, Body, Head,
    }

    /// <summary>How a projectile flies: tweened Transform, or drawn as a Line.</summary>
    public enum eEffectMoveType
    {
        Transform, Line,
    }

    public enum eProjectilePosition
    {
        Target, TargetSingle, Far, Bone,
    }

    /// <summary>When a buff's remaining count goes down.</summary>
    public enum eSkillActiveTiming
    {
        Attacking, RoundEnd,
    }

    /// <summary>Little game scores, worst to best.</summary>
    public enum eLittleGameResult
    {
        Bad, Good, Great, Perfect,
    }

    public enum eLittleGameStatus
    {
        WAITING, PREPARE, PLAYING, ENDING, RETURN,
    }

    /// <summary>Why a battle item can't be used; the message key is "Battle_Item_" + name.</summary>
    public enum eItemMessageType
    {
        OK, NoTarget, FullHp, FullBuff, CleanDebuff, Enemy,
    }

    /// <summary>
    /// A helper friend's type (the "FriendType" entry). GODDOG is the game's own helper, shown in
    /// white; unitPlayer keeps the entries of type 2 in the used list.
    /// </summary>
    public enum eFriendType
    {
        GODDOG, STRANGER,
    }
}
