/*
 * Shows one equipment item's icon, level, name, description and property. A null item or a DataID
 * of 0 counts as empty and hides every widget.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext;
using UGui;

public class EquipmentUI : MonoBehaviour
{
    public EnumIcon PropertyIcon;

    public Image ImageEquip;

    public Text TextLevel;

    public Text TextName;

    public Text TextDesc;

    public unitEquip Data
    {
        get;
        protected set;
    }

    public void Refresh(unitEquip inEquip)
    {
        this.Data = inEquip;

        // A DataID of 0 is treated the same as having no item.
        bool active = this.Data != null && this.Data.DataID != 0;

        this.PropertyIcon.gameObject.SetActive(active);

        this.ImageEquip.gameObject.SetActive(active);
        this.TextLevel.gameObject.SetActive(active);

        this.TextName.gameObject.SetActive(active);
        this.TextDesc.gameObject.SetActive(active);

        if (active == false)
        {
            return;
        }

        // The sprite is loaded asynchronously into ImageEquip, so the image may show up after the
        // texts.
        ManagerBundle.GameBundle.GetSpriteAsync(
            this.Data.Icon,
            E_BundleKind.Icon_Equips,
            ImageEquip,
            true);


       
        this.TextLevel.text = "Lv." + this.Data.Level;

        this.TextName.text = "[" + this.Data.Name + "]";
        this.TextDesc.text = this.Data.Description;

        this.PropertyIcon.SetImage((int)Data.Property);
    }
}
