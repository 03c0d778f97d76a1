using ZalviMex.NetworkData;

/// <summary>
/// The buffs of the player's four toy slots. The player reply carries them in
/// playerinfo.player_toy_buffs, one entry per slot in the order of player_toy_layout; a null or
/// empty entry is a slot without a buff.
/// </summary>
public class PlayerBuffs
{
	private BuffData[] toyBuffs = new BuffData[unitInteractiveData.PetToySlotCount];

	public void SetData(JSONObject _json)
	{
		JSONObject list = _json["playerinfo"] == null ? null : _json["playerinfo"]["player_toy_buffs"];
		for (int i = 0; i < toyBuffs.Length; i++)
		{
			JSONObject buff = list == null ? null : list[i];
			toyBuffs[i] = (buff == null || !buff.HasField("buff_kind")) ? null : Util.JsonHelper.JSONObjectToObject<BuffData>(buff);
		}
	}

	/// <summary>Null for an empty slot or an index outside 0..3.</summary>
	public BuffData GetToyBuff(int inIndex)
	{
		if (inIndex < 0 || inIndex >= toyBuffs.Length)
			return null;
		return toyBuffs[inIndex];
	}

	/// <summary>Keeps a copy of the given buff; null empties the slot.</summary>
	public void SetToyBuff(int inIndex, BuffData inBuff)
	{
		if (inIndex < 0 || inIndex >= toyBuffs.Length)
			return;
		if (inBuff == null)
		{
			toyBuffs[inIndex] = null;
			return;
		}
		var buff = new BuffData();
		buff.SetData(inBuff);
		toyBuffs[inIndex] = buff;
	}

	/// <summary>Empties every slot whose buff has this kind and type.</summary>
	public void Remove(int inKind, int inType)
	{
		for (int i = 0; i < toyBuffs.Length; i++)
		{
			if (toyBuffs[i] != null && toyBuffs[i].buff_kind == inKind && toyBuffs[i].buff_type == inType)
				toyBuffs[i] = null;
		}
	}
}
