/// <summary>
/// Game-wide numeric limits and animation lengths, all held as constants.
/// </summary>
public struct GameConst {
	public const float ATBTime = 100f;
	public const int MaxMP = 100;
	public const int MaxSpeed = 100;
	public const int MaxHP = 99999;

	/// <summary>
	/// The nested struct holds only constants, so read them as GameConst._AnimLength.Atk; this
	/// field carries no data.
	/// </summary>
	public _AnimLength AnimLength;

	public struct _AnimLength {
		public const float Atk = 1f;
		public const float PowerAtk = 1.5f;
		public const float Skill_01 = 1f;
		public const float Skill_02 = 1f;
		public const float Skill_03 = 1f;
		public const float Skill_04 = 1f;
	}
}
