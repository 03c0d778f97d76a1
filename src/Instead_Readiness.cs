/*
 * Shows the selected equipment's level and stats and leads to the reinforce or evolution panels.
 * Labels are found by name at Awake. SetEquip loads ChooseEquip by UUID and refreshes the board,
 * and InitEquip resets the board with id 0. Each button first checks ChooseEquip: if the item is
 * maxed or has no evolutions, it shows a one-button message and stops. Otherwise it passes the
 * UUID to the target panel and then shows that panel.
 */
using UnityEngine;
using GameStruct;

public class Instead_Readiness : MonoBehaviour {

	private ChildBoard tempEquip;
	private UILabel NumLevel;
	private UILabel NumHp;
	private UILabel NumAtk;
	private UILabel NumDef;

	public unitEquip ChooseEquip = new unitEquip();

    private void Awake()
    {
        Init();
    }
	private void Init()
    {
		tempEquip = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "ChildBoard");
		NumLevel = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_level");
		NumHp = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_hp");
		NumAtk = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_atk");
		NumDef = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_def");
	}
	public void InitEquip()
    {
        tempEquip.SetData(0, E_OwnerKind.Equip);
	}
	public void SetEquip(string _uuid)
    {
		ChooseEquip = ManagerSave.Player.FindEquip (_uuid);
        tempEquip.SetData(_uuid, E_OwnerKind.Equip);
        tempEquip.SetMsg(ChooseEquip.Name);

		// The level is clamped for display, so level 12 with a max of 10 shows "10 / 10".
		NumLevel.text = string.Format ("{0} / {1}", 
			ChooseEquip.Level < ChooseEquip.MaxLevel ? ChooseEquip.Level : ChooseEquip.MaxLevel, 
			ChooseEquip.MaxLevel);
		NumHp.text = ChooseEquip.FinalHP.ToString ();
		NumAtk.text = ChooseEquip.FinalAtk.ToString ();
		NumDef.text = ChooseEquip.FinalDef.ToString ();
	}

	public void Btn_Reinforce(){
		if (ChooseEquip.Level >= ChooseEquip.MaxLevel) {
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen("裝備已達上限等級", true);
			return;
		}
		ManagerUI.GameUI.Ins_Reinforce.SetEquip (ChooseEquip.UUID);
		ManagerUI.GameUI.UI_Boad.Show_EquipReinforce ();
	}
	public void Btn_Evolutions(){
		// An empty Evolutions array blocks the evolution panel. The array must not be null, or
		// this line throws.
		if (ChooseEquip.Evolutions.Length <= 0) {
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen("裝備無法進化", true);
			return;
		}
		ManagerUI.GameUI.Ins_Evolution.SetEquip (ChooseEquip.UUID);
		ManagerUI.GameUI.UI_Boad.Show_EquipEvolutions ();
	}
}
