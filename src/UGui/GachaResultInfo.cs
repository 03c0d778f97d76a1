/*
 * Shows one gacha reward in a result cell. RefreshGachaData reads a positional JSON array: index 0
 * is the owner kind, 1 the data ID, 2 the count and 3 the star count. The kind picks which
 * game-data table is looked up and which icon bundle the sprite is loaded from.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
	public class GachaResultInfo : MonoBehaviour
	{
		public EnumIcon GachaResultInfoBG;
		public EnumIcon GachaResultKindImage;
		public Image GachaResulticon;
		public Text GachaResultInfoNameText;
		public Text GachaResultInfoCountText;
		public StarUI StarUi;

		public void RefreshGachaData(JSONObject resultinfo)
		{
			// The kind icon and stars are set before the switch, so they update even when the
			// lookup below finds nothing.
			UIHelper.SetEnum(GachaResultKindImage, (resultinfo [0].IntNum));
			StarUi.SetStar (resultinfo [3].IntNum);
			E_OwnerKind eownerkind = (E_OwnerKind)(resultinfo [0].IntNum);

			switch (eownerkind) {
			case E_OwnerKind.Equip:
				
				baseEquip equipdata = ManagerData.GameData.GetEquip (resultinfo [1].IntNum);

				// A record whose ID is 0 is skipped, leaving the cell's background, icon, name and
				// count as they were.
				if (equipdata.ID != 0) {
					UIHelper.SetEnum (GachaResultInfoBG, (int)equipdata.Property);
					ManagerBundle.GameBundle.GetSpriteAsync (equipdata.IconID, E_BundleKind.Icon_Equips, GachaResulticon, true);

					GachaResultInfoNameText.text = equipdata.Name;
					int witemcnt = resultinfo [2].IntNum;
					// The count label appears only for more than one copy: a count of 3 reads
					// "X3", while 0 or 1 hides it.
					if (witemcnt <= 1) {
                        UIHelper.SetActive(GachaResultInfoCountText, false);
					} else {
                        UIHelper.SetActive(GachaResultInfoCountText, true);
						GachaResultInfoCountText.text = "X" + witemcnt.ToString ();   
					}
				}

				break;
			case E_OwnerKind.Item:
				baseItem itemdata = ManagerData.GameData.GetItem (resultinfo [1].IntNum);

				if (itemdata.ID != 0) {
					UIHelper.SetEnum(GachaResultInfoBG, (int)itemdata.Property);
					ManagerBundle.GameBundle.GetSpriteAsync (itemdata.IconID, E_BundleKind.Icon_Items, GachaResulticon, true);

					GachaResultInfoNameText.text = itemdata.Name;
					int witemcnt = resultinfo [2].IntNum;
					if (witemcnt <= 1) {
                        UIHelper.SetActive(GachaResultInfoCountText, false);
					} else {
                        UIHelper.SetActive(GachaResultInfoCountText, true);
						GachaResultInfoCountText.text = "X" + witemcnt.ToString ();   
					}
				}

				break;
			case E_OwnerKind.Material:
				baseMaterial materialdata = ManagerData.GameData.GetMaterial (resultinfo [1].IntNum);

				if (materialdata.ID != 0) {
					UIHelper.SetEnum(GachaResultInfoBG, (int)materialdata.Property);
					ManagerBundle.GameBundle.GetSpriteAsync (materialdata.IconID, E_BundleKind.Icon_Materials, GachaResulticon, true);

					GachaResultInfoNameText.text = materialdata.Name;
					int witemcnt = resultinfo [2].IntNum;
					if (witemcnt <= 1) {
                        UIHelper.SetActive(GachaResultInfoCountText, false);
					} else {
                        UIHelper.SetActive(GachaResultInfoCountText, true);
						GachaResultInfoCountText.text = "X" + witemcnt.ToString ();   
					}
				}

				break;
			// Characters set only the icon and name; the background and count text keep their
			// previous state.
			case E_OwnerKind.Character:
				baseCharacter characterdata = ManagerData.GameData.GetCharacter (resultinfo [1].IntNum);

				if (characterdata.ID != 0) {
					ManagerBundle.GameBundle.GetSpriteAsync (characterdata.IconID, E_BundleKind.Icon_Characters, GachaResulticon, true);

					GachaResultInfoNameText.text = characterdata.Name;
				}

				break;
			// Unknown kinds change nothing beyond the kind icon and stars.
			default:
				break;
			}
		}
	}
}
