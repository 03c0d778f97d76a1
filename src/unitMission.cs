/// <summary>
/// The progress of one mission, from a flags_mission entry:
/// {flags_mission_id, flags_mission_step, flags_mission_count}.
/// </summary>
public class unitMission
{
	public int ID { get; set; }
	/// <summary>任務階段，1 為已完成</summary>
	public int Step { get; set; }
	/// <summary>已交付/已達成的數量</summary>
	public int MissionCount { get; set; }

	public void SetInfo(JSONObject _json)
	{
		ID = _json.GetIntValue("flags_mission_id");
		Step = _json.GetIntValue("flags_mission_step");
		MissionCount = _json.GetIntValue("flags_mission_count");
	}
}

/// <summary>
/// A mix the player holds, from a "mixs" entry of the player reply: {mix_id}.
/// </summary>
public class unitMix
{
	public int ID { get; set; }

	public void SetInfo(JSONObject _json)
	{
		ID = _json.GetIntValue("mix_id");
	}
}

/// <summary>Named only by an unused field of MainBattleStageUI; it holds nothing.</summary>
public class unitEvent
{
}
