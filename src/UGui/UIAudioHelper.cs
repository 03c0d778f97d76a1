using Obrivel;

namespace UGui
{
    /// <summary>
    /// The interface sounds; each plays the effect prefab "SFX_UI_" + its name.
    /// </summary>
    public enum eAudioType
    {
        Enter,
        Cancel,
        Select,
        Drag,
        ChangeScene,
        Light,
        Mission,
        MissionFinish,
        Lottery,
        Equip,
        EquipUp,
        MixStart,
        MixEnd,
        Cat,
        Dog
    }

    public static class UIAudioHelper
    {
        /// <summary>
        /// Plays the sound through the pooled effect player, which stays silent while effects are
        /// muted.
        /// </summary>
        public static void Play(eAudioType inType)
        {
            Singleton<AudioSingleton>.Instance.PlayPool("SFX_UI_" + inType);
        }
    }
}
