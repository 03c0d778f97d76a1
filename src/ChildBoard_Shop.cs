/*
 * Fills one shop entry board: Awake finds the name label, cost label and picture sprite among
 * child transforms by name, and SetChildBoard writes both texts and requests the picture.
 */
using UnityEngine;

public class ChildBoard_Shop : MonoBehaviour {
	#region ==ChildBoard_Shop 物件==
	private UILabel ShopName;
	private UILabel ShopCost;
	private UI2DSprite ShopPic;
	#endregion

	#region == ChildBoard_Shop 初始化 ==
	void Awake(){
		ShopName = GeneralUtility.GetTypeInChildren<UILabel>(transform,"ShopName");
		ShopCost =  GeneralUtility.GetTypeInChildren<UILabel>(transform,"Label_Cost");
		ShopPic = GeneralUtility.GetTypeInChildren<UI2DSprite>(transform, "ShopPic");
	}
	public void ChildBoardInit(){ }
	#endregion
	#region == ChildBoard_Shop 設置商品內容==
	public void SetChildBoard( string _name , string _cost , string _picName ,E_BundleKind _BKind){
		ShopName.text = _name;
		ShopCost.text = _cost;

		// The picture is requested asynchronously, so it can appear after the texts are already
		// shown.
		ManagerBundle.GameBundle.GetSpriteAsync(_picName, _BKind, ShopPic,true);

	}
	#endregion
}
