namespace ZalviMex.NetworkData
{

    /// <summary>
    /// 裝備資料類別
    /// </summary>
    public class EquipData
    {
        public int equip_id;	//裝備Table的id
        public int equip_level;	//裝備等級
        /// <summary>
        /// Present only for owned equipment.
        /// </summary>
        public string equip_uuid;	//裝備的ID 擁有物件才有
        public int equip_characterid;	//裝備在 角色/工作站 的ID
        public int equip_hp_force;	//裝備的戰鬥結果:HP
        public int equip_atk_force;	//裝備的戰鬥結果:攻擊力
        public int equip_def_force;	//裝備的戰鬥結果:防禦力
        public int equip_exp;	//裝備的經驗值
        public int equip_allexp;	//裝備的全部經驗值
        public string createtime;	//裝備的生成或是建立取得時間 extend
    }
}
