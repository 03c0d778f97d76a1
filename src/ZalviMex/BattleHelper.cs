namespace ZalviMex
{
    /// <summary>
    /// Shared battle state and rules used by the fighters, the CTB system and the battle view.
    /// </summary>
    public static partial class BattleHelper
    {
        /// <summary>
        /// Auto CTB skill: when on, player fighters launch their active skill by themselves.
        /// Set by the battle view's auto toggle, read by every player fighter.
        /// </summary>
        public static bool IsAutoSkill = false;

        /// <summary>
        /// Runs once after the tables are read. No battle code reads a Parameter value through
        /// this class (callers read their keys, e.g. UseItemDuration or CrystalToContinue, from
        /// ManagerData themselves), so there is nothing to load yet; it only resets the auto state.
        /// </summary>
        public static void InitParameter()
        {
            IsAutoSkill = false;
        }
    }
}
