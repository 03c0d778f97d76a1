/*
 * Previews reinforcing one equipment item. SetEquip loads the item, resets recover, count and cost
 * to 0, and puts both experience sliders at the current fill. SetRecover then moves only the
 * second slider and simulates level-ups to show the level the added experience would reach.
 * SetCost turns the cost red when it exceeds the player's coins.
 */
using UnityEngine;
using GameStruct;

public class Instead_Reinforce : MonoBehaviour {

	private ChildBoard tempEquip;
	private UILabel NumLevel;
    private UILabel NumRecover;
	private UILabel NumCount;
	private UILabel NumCost;
	public ParticleSystem UpFX;

	public unitEquip ChooseEquip = new unitEquip();

	private UISlider[] ExpSliders = new UISlider[2];
    

    private void Awake()
    {
        Init();
    }
	private void Init(){
		tempEquip = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "ChildBoard");
		NumLevel = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "NumLevel");
        NumRecover = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "NumRecover");
		NumCount = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "NumCount");
		NumCost = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "NumCost");

		var tempTrans = GeneralUtility.GetTypeInChildren<Transform>(this.transform, "SpriteExpBar");
		// This replaces the two-element array with components on one child object. Index 0 shows
		// current progress and index 1 the preview, so that object needs at least two UISlider
		// components.
		ExpSliders = tempTrans.GetComponents<UISlider> ();
	}

	public void SetEquip(string _uuid){
		ChooseEquip = ManagerSave.Player.FindEquip (_uuid);
        tempEquip.SetData(_uuid, E_OwnerKind.Equip);

		NumLevel.text = string.Format ("{0}/{1} → [D5D03E]{2}[-]", 
			ChooseEquip.Level < ChooseEquip.MaxLevel ? ChooseEquip.Level : ChooseEquip.MaxLevel, 
			ChooseEquip.MaxLevel,
			string.Empty
			);
        NumRecover.text = "0";
        NumCount.text = "0";
        NumCost.text = "0";

		float newValue = (float)ChooseEquip.Exp / ChooseEquip.NeedExp;
		// A maxed item shows a full bar whatever its stored Exp.
		if (ChooseEquip.Level >= ChooseEquip.MaxLevel)
			newValue = 1;
		
		ExpSliders [0].value = newValue;
		ExpSliders [1].value = newValue;
	}
	public void SetCost(int _cost){
		NumCost.text = _cost > ManagerSave.Player.PlayerCoin 
            ? string.Format("[ff0000]{0:N0}[-]", _cost) 
            : string.Format("{0:N0}", _cost);
	}
	public void SetCount(int _count){
        NumCount.text = string.Format("{0}", _count);
    }
    public void SetRecover(int _recover)
    {
        NumRecover.text = string.Format("{0:N0}", _recover);
        // The preview fill is not capped, so recovered experience past NeedExp gives a value above
        // 1.
        float newValue = (float)(ChooseEquip.Exp + _recover) / ChooseEquip.NeedExp;
        ExpSliders[1].value = newValue;

        int tempLevel = ChooseEquip.Level;
        int tempExp = ChooseEquip.Exp + _recover;
        // Each pass spends the experience that GrowLine lists for the current level (at index
        // level minus one). For example, level 1 with 50 exp plus 100 recovered, where
        // GrowLine[0].Exp is 120 and GrowLine[1].Exp is 200, gives level 2 with 30 left. Exactly
        // matching amounts do not level up, because the test is strictly greater.
        while (tempLevel < ChooseEquip.MaxLevel && tempExp > ChooseEquip.GrowLine[tempLevel - 1].Exp)
        {
            tempExp -= ChooseEquip.GrowLine[tempLevel - 1].Exp;
            tempLevel += 1;
        }
        // The starting level can be above MaxLevel, so the previewed level is capped afterwards.
        if (tempLevel > ChooseEquip.MaxLevel) tempLevel = ChooseEquip.MaxLevel;

        NumLevel.text = string.Format("{0}/{1} → [D5D03E]{2}[-]",
            ChooseEquip.Level < ChooseEquip.MaxLevel ? ChooseEquip.Level : ChooseEquip.MaxLevel,
            ChooseEquip.MaxLevel,
            tempLevel
            );

    }
}
