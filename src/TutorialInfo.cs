/// <summary>
/// The tutorials the server knows are done, one bit per E_TutorialFlag: bit (flag - 1), so Main
/// is 1 and BattlePrepare is 2. It is read from and sent back as player_teaching_main.
/// </summary>
public class TutorialInfo
{
	public int TutorialFlags { get; set; }

	public bool GetFlag(E_TutorialFlag inFlag)
	{
		return (TutorialFlags & Bit(inFlag)) != 0;
	}

	public void SetFlag(E_TutorialFlag inFlag, bool inValue)
	{
		if (inValue)
			TutorialFlags |= Bit(inFlag);
		else
			TutorialFlags &= ~Bit(inFlag);
	}

	static int Bit(E_TutorialFlag inFlag)
	{
		return 1 << ((int)inFlag - 1);
	}
}
