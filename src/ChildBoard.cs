/*
 * Drives one cell of a Unity/NGUI grid that shows a character, equipment, item, material, shop
 * item or currency. Each cell has an icon, a type badge, a star row, a name/level label, an owner
 * portrait, a favorite lock and a "new" marker. Init caches those child widgets by name in Awake.
 * The SetData overloads, SetAlbum and SetMix then fill the cell from player save data (by UUID) or
 * from static game data (by data ID), and hide the content when the key is empty or zero. The
 * stored UUID, data ID and kind then decide which info panel ShowInfo opens when OnPress and
 * PressTimer detect a hold of about 0.8 seconds.
 */
using UnityEngine;

public class ChildBoard : MonoBehaviour
{
    /// <summary>
    /// Set false by HideSelf and true by ShowSelf.
    /// </summary>
    public bool IsShow = true;
    /// <summary>
    /// Set true by SetAlbum or SetMix when the entry has no unlock flag in the save; ShowInfo then
    /// opens no panel. Only SetAlbum and SetMix reset it to false; the other fill methods leave it
    /// as it was.
    /// </summary>
    public bool IsUnKnow { get; set; }
    /// <summary>
    /// Key of an owned instance in player save. Empty means the cell shows catalog data by ID, or
    /// nothing. OnPress and ShowInfo branch on whether it is empty.
    /// </summary>
    private string cUUID = string.Empty;
    /// <summary>
    /// Catalog ID of the entry. SetData(string) copies it from the looked-up instance; the int
    /// overloads, SetAlbum, SetMix and the friend overload assign it directly. Zero together with
    /// an empty UUID makes OnPress ignore the press.
    /// </summary>
    private int cDataID;
    /// <summary>
    /// Recipe ID, written only by SetMixID; SetMix does not touch it.
    /// </summary>
    private int cMixID;
    private int cValue;

    // UI
    public UI2DSprite cIcon;
    /// <summary>
    /// Owner portrait from the child "OwerPic"; SetOwner loads its sprite, and ShowOwner/HideOwner
    /// toggle its visibility.
    /// </summary>
    public UI2DSprite oIcon;
    /// <summary>
    /// Found under the child "Num"; in this class it is only hidden, by HideSelf and ShowSelf.
    /// </summary>
    public UILabel numLabel;
    /// <summary>
    /// Selection highlight on the child "ChooseLight". Init disables it, so it plays only when
    /// ToggleCheck receives a checked toggle.
    /// </summary>
    private UITweener LightTween;
    /// <summary>
    /// Type badge; its sprite name encodes an equipment property, a character feature or an item
    /// skill kind.
    /// </summary>
    private UISprite typeIcon;
    /// <summary>
    /// Favorite marker, shown when the entry's UUID or recipe ID is in one of the player's favorite
    /// lists.
    /// </summary>
    private UISprite lockIcon;
    private UILabel nameLabel;
    /// <summary>
    /// Optional second label under "Label_Name". SetData(string) writes the entry's name into it
    /// even when nameLabel shows a level or count; every access checks it for null first.
    /// </summary>
    private UILabel DataLabel;
    /// <summary>
    /// StarBoard on the same GameObject; Create_Star(0) is used throughout to clear the star row.
    /// </summary>
    private StarBoard starManager;
    /// <summary>
    /// Init defaults this to Character. SetData(int) and the friend overload read it without
    /// setting it, so they act on whatever kind an earlier call or Init left.
    /// </summary>
    private E_OwnerKind ChildKind;

    // Property
    public int DataID
    {
        get { return cDataID; }
    }
    public int MixID
    {
        get { return cMixID; }
    }
    public string UUID
    {
        get { return cUUID; }
    }
    public E_OwnerKind Kind
    {
        get { return ChildKind; }
    }
    public int CheckValue
    {
        get { return cValue; }
    }

    /// <summary>
    /// Seconds accumulated by PressTimer while the cell is held.
    /// </summary>
    private float pressTime;
    /// <summary>
    /// Set only by the friend overload of SetData. SetData(int) clears it, so ShowInfo then opens
    /// the catalog character instead of the friend's.
    /// </summary>
    private unitCharacter cFriend;
    private unitEquip cFriEquip;

    /// <summary>
    /// True after SetNone; cleared by SetData(int).
    /// </summary>
    public bool IsNone;

    /// <summary>
    /// UIToggle on the same GameObject; SetMix disables it for recipes the player has not unlocked.
    /// </summary>
    public UIToggle myToggle;

    /// <summary>
    /// Awake runs before Start, so the cached widgets exist before other scripts fill the cell.
    /// </summary>
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Every lookup is by child name. A missing child leaves its field null; the Show/Hide helpers
    /// tolerate that, but several fill paths dereference nameLabel, cIcon and typeIcon directly.
    /// </summary>
    void Init()
    {
        this.LightTween = GeneralUtility.GetTypeInChildren<UITweener>(this.transform, "ChooseLight");
        if (this.LightTween != null)
        {
            this.LightTween.enabled = false;
        }

        this.cIcon = GeneralUtility.GetTypeInChildren<UI2DSprite>(this.transform, "HeadPic");
        this.oIcon = GeneralUtility.GetTypeInChildren<UI2DSprite>(this.transform, "OwerPic");
        this.typeIcon = GeneralUtility.GetTypeInChildren<UISprite>(this.transform, "Type");
        this.lockIcon = GeneralUtility.GetTypeInChildren<UISprite>(this.transform, "Lock");

        this.starManager = GetComponent<StarBoard>();

        this.nameLabel = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "Label");
        this.DataLabel = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "Label_Name");
        this.numLabel = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "Num");

        this.myToggle = this.GetComponent<UIToggle>();

        // The Character default lets SetData(int) and the friend overload work without an earlier
        // kind-setting call.
        this.ChildKind = E_OwnerKind.Character;

        // Optional "new" marker; the fill code checks it for null before use.
        this.iconNew = GeneralUtility.GetTypeInChildren<UISprite>(this.transform, "Sprite_New");
    }

    /// <summary>
    /// Resets the cell to a fully visible default: icon, name row, owner, type badge, lock and a
    /// single star. Needs nameLabel, cIcon and starManager to have been found.
    /// </summary>
    public void ChildBoardInit()
    {
        this.cIcon.gameObject.SetActive(true);
        this.nameLabel.transform.parent.gameObject.SetActive(true);

        if (DataLabel)
        {
            DataLabel.transform.parent.gameObject.SetActive(true);
        }

        ShowOwner();
        ShowType();
        ShowLock();

        this.starManager.Create_Star(1);
    }

    /// <summary>
    /// NGUI press callback, called with true on touch down and false on release, and used here to
    /// detect a long press. Presses are ignored while the last opened form is DayMission or
    /// WeekGift.
    /// </summary>
    void OnPress(bool _isPress)
    {
        switch (ManagerUI.GameUI.UI_Boad.LastUIForm)
        {
            case E_UIForm.DayMission:
            case E_UIForm.WeekGift:
                return;
        }

        // An empty cell has neither a catalog ID nor a UUID, so there is nothing to show
        // information for.
        if (DataID == 0 && string.IsNullOrEmpty(UUID))
        {
            return;
        }

        if (_isPress)
        {
            this.pressTime = 0f;
            // The repeat interval is the frame time at press. At 60 fps that is about 0.0167 s,
            // and each PressTimer call adds the current Time.deltaTime, so pressTime tracks real
            // elapsed time.
            this.InvokeRepeating("PressTimer", 0f, Time.deltaTime);
        }

        else
        {
            // Releasing before the threshold cancels the timer, so a short tap never opens the
            // info panel.
            this.CancelInvoke("PressTimer");
            this.pressTime = 0f;
        }
    }

    /// <summary>
    /// Once pressTime passes 0.8 s the timer opens the info panel. At 60 fps (about 0.0167 s per
    /// call) that takes roughly 49 calls, since 49 × 0.0167 ≈ 0.818.
    /// </summary>
    void PressTimer()
    {
        this.pressTime += Time.deltaTime;

        if (this.pressTime > 0.8f)
        {
            // The repeating call is cancelled before ShowInfo, so one hold opens the panel only
            // once.
            this.CancelInvoke("PressTimer");
            this.pressTime = 0f;

            ShowInfo();
        }
    }

    /// <summary>
    /// Any drag, such as scrolling the containing list, cancels a pending long press, so scrolling
    /// does not open the info panel.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        this.CancelInvoke("PressTimer");
        this.pressTime = 0f;
    }

    /// <summary>
    /// Called with the toggle whose state changed. A checked toggle restarts the highlight from its
    /// beginning; an unchecked one disables the tween, which stops it where it is rather than
    /// rewinding it.
    /// </summary>
    public void ToggleCheck(UIToggle _toggle)
    {
        if(this.LightTween == null)
        {
            return;
        }

        if (_toggle.value)
        {
            this.LightTween.ResetToBeginning();
            this.LightTween.PlayForward();
        }

        else
        {
            this.LightTween.enabled = false;
        }
    }

    /// <summary>
    /// Opens the info panel that matches ChildKind: by UUID for an owned instance, by data ID
    /// otherwise. An unknown entry returns early with no panel. UI_Jump.BoardOpen runs after the
    /// switch for every kind that did not return, including kinds with no case here such as Coin.
    /// </summary>
    void ShowInfo()
    {
        switch (this.ChildKind)
        {
            case E_OwnerKind.Character:
                // A friend's character is shown from the stored friend data, and the unknown check
                // applies only when no friend is set.
                if (this.cFriend == null)
                {
                    if (this.IsUnKnow)
                    {
                        return;
                    }

                    ManagerUI.GameUI.UI_CharacterInfo.SetCharacter(this.cDataID);
                }
                else
                {
                    ManagerUI.GameUI.UI_CharacterInfo.SetFriendCharacter(this.cFriend, this.cFriEquip);
                }

                break;
            case E_OwnerKind.Equip:
                if (this.IsUnKnow)
                {
                    return;
                }

                // An empty UUID means the cell was filled from catalog data, so the panel is
                // looked up by data ID.
                if (string.IsNullOrEmpty(this.UUID))
                {
                    ManagerUI.GameUI.UI_EquipInfo.SetEquip(this.cDataID);
                }
                else
                {
                    ManagerUI.GameUI.UI_EquipInfo.SetEquip(this.UUID);
                }
                break;
            case E_OwnerKind.Item:
                if (this.IsUnKnow)
                {
                    return;
                }

                if (string.IsNullOrEmpty(this.UUID))
                {
                    ManagerUI.GameUI.UI_ItemInfo.SetItem(this.cDataID);
                }
                else
                {
                    ManagerUI.GameUI.UI_ItemInfo.SetItem(this.UUID);
                }
                break;
            case E_OwnerKind.Material:
                if (this.IsUnKnow)
                {
                    return;
                }

                if (string.IsNullOrEmpty(this.UUID))
                {
                    ManagerUI.GameUI.UI_MaterialInfo.SetMaterial(this.cDataID);
                }
                else
                {
                    ManagerUI.GameUI.UI_MaterialInfo.SetMaterial(this.UUID);
                }
                break;
        }
        ManagerUI.GameUI.UI_Jump.BoardOpen(this.ChildKind);
    }

    #region SetData

    /// <summary>
    /// Fills the cell from an owned instance found by UUID. Equip, Item and Material are handled;
    /// an empty UUID clears the cell. With _showName false, the label shows a level (Equip) or a
    /// count (Item, Material) instead of the name.
    /// </summary>
    public void SetData(string _uuid, E_OwnerKind _childKind, bool _showName = false)
    {
        this.cUUID = _uuid;
        this.ChildKind = _childKind;

        // Owner and lock start hidden; the Equip and Item branches show the lock again if the UUID
        // is a favorite.
        this.HideOwner();
        this.HideLock();

        if (string.IsNullOrEmpty(this.UUID))
        {
            if(this.nameLabel)
            {
                this.nameLabel.transform.parent.gameObject.SetActive(false);
            }

            if(this.DataLabel)
            {
                this.DataLabel.transform.parent.gameObject.SetActive(false);
            }

            if(this.cIcon)
            {
                this.cIcon.gameObject.SetActive(false);
            }

            // Create_Star(0) clears the star row of an empty cell.
            this.starManager.Create_Star(0);
            HideType();
            HideOwner();
            HideLock();
            return;
        }

        else
        {
            // Cells are reused, so widgets hidden by an earlier empty fill are switched back on
            // before new content is drawn.
            if(this.nameLabel && !this.nameLabel.transform.parent.gameObject.activeSelf)
            {
                this.nameLabel.transform.parent.gameObject.SetActive(true);
            }

            if(this.DataLabel && !this.DataLabel.transform.parent.gameObject.activeSelf)
            {
                this.DataLabel.transform.parent.gameObject.SetActive(true);
            }

            if (this.cIcon && !this.cIcon.gameObject.activeSelf)
            {
                this.cIcon.gameObject.SetActive(true);
            }

            if (this.typeIcon && !this.typeIcon.gameObject.activeSelf)
            {
                this.typeIcon.gameObject.SetActive(true);
            }
        }

        // Cleared so that a kind without a case below leaves blank labels instead of the previous
        // entry's text.
        this.nameLabel.text = string.Empty;
        if (this.DataLabel)
        {
            this.DataLabel.text = string.Empty;
        }
        switch (this.ChildKind)
        {
            case E_OwnerKind.Equip:
                {
                    // The instance returned for the UUID is used directly, so the UUID must exist
                    // among the player's equipment.
                    unitEquip equip = ManagerSave.Player.FindEquip(_uuid);
                    this.cDataID = equip.DataID;
                    ManagerBundle.GameBundle.GetSpriteAsync(equip.Icon, E_BundleKind.Icon_Equips, this.cIcon, true);
                    // The badge is named after the property enum as two digits; for example,
                    // property value 3 gives "UI_SIcon_03".
                    this.typeIcon.spriteName = "UI_SIcon_" + string.Format("{0:00}", (int)equip.Property);
                    // Without _showName the label shows the level capped at MaxLevel: level 5 with
                    // max 10 gives "LV.5", and level 12 with max 10 gives "LV.10".
                    this.nameLabel.text = _showName ? equip.Name : equip.Level < equip.MaxLevel ? string.Format("LV.{0}", equip.Level) : string.Format("LV.{0}", equip.MaxLevel);
                    if (this.DataLabel)
                    {
                        this.DataLabel.text = equip.Name;
                    }

                    this.starManager.Create_Star(equip.Star);
                    // The "new" marker is toggled through its alpha, 1 or 0, instead of SetActive;
                    // it is visible while the UUID is in NewEquips.
                    if (iconNew != null)
                    {
                        if (ManagerSave.Player.NewEquips.Contains(cUUID))
                        {
                            iconNew.alpha = 1f;
                        }

                        else
                        {
                            iconNew.alpha = 0f;
                        }
                    }
                    if (!ManagerSave.Player.FavoriteEquips.Contains(_uuid))
                    {
                        this.HideLock();
                    }
                    else
                    {
                        this.ShowLock();
                    }
                }
                break;
            case E_OwnerKind.Item:
                {
                    unitItem item = ManagerSave.Player.FindItem(_uuid);
                    this.cDataID = item.DataID;
                    ManagerBundle.GameBundle.GetSpriteAsync(item.Icon, E_BundleKind.Icon_Items, this.cIcon, true);
                    // Attack items get the attack badge; every other kind gets the assist badge.
                    switch (item.ItemKind)
                    {
                        case E_SkillBaseKind.Attack:
                            this.typeIcon.spriteName = "UI_SIcon_Attack";
                            break;
                        default:
                            this.typeIcon.spriteName = "UI_SIcon_Assist";
                            break;
                    }
                    // Items show their owned count rather than a level when the name is not
                    // requested.
                    this.nameLabel.text = _showName ? item.Name : item.OwnerCount.ToString();
                    if (this.DataLabel)
                    {
                        this.DataLabel.text = item.Name;
                    }

                    this.HideLock();
                    this.HideOwner();
                    this.starManager.Create_Star(item.Star);
                    if (iconNew != null)
                    {
                        if (ManagerSave.Player.NewItems.Contains(cUUID))
                        {
                            iconNew.alpha = 1f;
                        }

                        else
                        {
                            iconNew.alpha = 0f;
                        }
                    }
                    if (!ManagerSave.Player.FavoriteItems.Contains(_uuid))
                    {
                        this.HideLock();
                    }
                    else
                    {
                        this.ShowLock();
                    }
                }
                break;
            case E_OwnerKind.Material:
                {
                    unitMaterial material = ManagerSave.Player.FindMaterial(_uuid);
                    this.cDataID = material.DataID;
                    ManagerBundle.GameBundle.GetSpriteAsync(material.Icon, E_BundleKind.Icon_Materials, this.cIcon, true);
                    // Materials show no type badge and never a lock; no favorites list is checked
                    // for them.
                    this.HideLock();
                    this.HideType();
                    this.nameLabel.text = _showName ? material.Name : material.Count.ToString();
                    if (this.DataLabel)
                    {
                        this.DataLabel.text = material.Name;
                    }
                    this.starManager.Create_Star(material.Star);
                    if (iconNew != null)
                    {
                        if (ManagerSave.Player.NewMaterials.Contains(cUUID))
                        {
                            iconNew.alpha = 1f;
                        }

                        else
                        {
                            iconNew.alpha = 0f;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fills the cell from catalog data by ID, with no owned instance, so levels read "LV.1" and
    /// items and materials show no count.
    /// </summary>
    public void SetData(int _dataID, E_OwnerKind _childKind, bool _showName = false)
    {
        this.cUUID = string.Empty;
        this.cDataID = _dataID;
        this.ChildKind = _childKind;

        // Coin, Crystal and CreativePoint are not in this list, so a zero ID still shows their
        // currency icon.
        if (this.cDataID == 0)
        {
            switch (this.ChildKind)
            {
                case E_OwnerKind.Character:
                case E_OwnerKind.Equip:
                case E_OwnerKind.Item:
                case E_OwnerKind.Material:
                case E_OwnerKind.ShopItem:
                    this.nameLabel.transform.parent.gameObject.SetActive(false);
                    this.cIcon.gameObject.SetActive(false);
                    this.starManager.Create_Star(0);
                    HideType();
                    HideOwner();
                    HideLock();
                    return;
            }
        }

        if(!this.nameLabel.transform.parent.gameObject.activeSelf)
        {
            this.nameLabel.transform.parent.gameObject.SetActive(true);
        }

        if (!this.cIcon.gameObject.activeSelf)
        {
            this.cIcon.gameObject.SetActive(true);
        }

        if (!this.typeIcon.gameObject.activeSelf)
        {
            this.typeIcon.gameObject.SetActive(true);
        }

        this.nameLabel.text = string.Empty;
        switch (this.ChildKind)
        {
            case E_OwnerKind.Character:
                {
                    baseCharacter character = ManagerData.GameData.GetCharacter(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(character.IconID, E_BundleKind.Icon_Characters, this.cIcon, true);
                    this.typeIcon.spriteName = string.Format("UI_GuyIcon_{0:00}", (int)character.Feature);
                    // Catalog characters have no instance level, so the label is fixed at "LV.1";
                    // the star row is cleared for characters.
                    this.nameLabel.text = _showName ? character.Name : string.Format("LV.{0}", 1);
                    this.starManager.Create_Star(0);
                }
                break;
            case E_OwnerKind.Equip:
                {
                    baseEquip equip = ManagerData.GameData.GetEquip(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(equip.IconID, E_BundleKind.Icon_Equips, this.cIcon, true);
                    this.typeIcon.spriteName = "UI_SIcon_" + string.Format("{0:00}", (int)equip.Property);
                    this.nameLabel.text = _showName ? equip.Name : string.Format("LV.{0}", 1);
                    this.starManager.Create_Star(equip.Star);
                }
                break;
            case E_OwnerKind.Item:
                {
                    baseItem item = ManagerData.GameData.GetItem(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(item.IconID, E_BundleKind.Icon_Items, this.cIcon, true);
                    // The item badge comes from the base kind of its first skill, so SkillID needs
                    // at least one entry.
                    baseSkill skill = ManagerData.GameData.GetSkill(item.SkillID[0]);
                    switch (skill.SkillBaseKind)
                    {
                        case E_SkillBaseKind.Attack:
                            this.typeIcon.spriteName = "UI_SIcon_Attack";
                            break;
                        default:
                            this.typeIcon.spriteName = "UI_SIcon_Assist";
                            break;
                    }

                    // Without _showName, items and materials keep the empty label set above.
                    if (_showName)
                    {
                        this.nameLabel.text = item.Name;
                    }
                    this.starManager.Create_Star(item.Star);
                }
                break;
            case E_OwnerKind.Material:
                {
                    baseMaterial material = ManagerData.GameData.GetMaterial(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(material.IconID, E_BundleKind.Icon_Materials, this.cIcon, true);
                    HideType();
                    if (_showName)
                    {
                        this.nameLabel.text = material.Name;
                    }

                    this.starManager.Create_Star(material.Star);
                }
                break;
            case E_OwnerKind.Coin:
                {
                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Money", E_BundleKind.Icon_Others, this.cIcon, true);
                    HideType();
                    this.starManager.Create_Star(0);
                }
                break;
            case E_OwnerKind.Crystal:
                {
                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Daimond", E_BundleKind.Icon_Others, this.cIcon, true);
                    HideType();
                    this.starManager.Create_Star(0);
                }
                break;
            case E_OwnerKind.CreativePoint:
                {
                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Point", E_BundleKind.Icon_Others, this.cIcon, true);
                    HideType();
                    this.starManager.Create_Star(0);
                }
                break;
            // Shop items load their sprite synchronously from Resources at
            // "icons/shopitems/<IconID>" instead of through the bundle manager; this branch leaves
            // the type badge and stars as they were.
            case E_OwnerKind.ShopItem:
                {
                    baseShopItem item = ManagerData.GameData.GetShopItem(_dataID);
                    this.cIcon.sprite2D = Resources.Load<Sprite>("icons/shopitems/" + item.IconID);
                }
                break;
        }
        // Catalog cells never show an owner or a lock.
        HideOwner();
        HideLock();
    }

    /// <summary>
    /// Works like SetData(int, kind), but an entry with no album flag for this data ID and kind
    /// shows the "unknown" icon. It also sets IsUnKnow, so a long press opens nothing for it.
    /// </summary>
    public void SetAlbum(int _dataID, E_OwnerKind _childKind, bool _showName = false)
    {
        this.cUUID = string.Empty;
        this.cDataID = _dataID;
        this.ChildKind = _childKind;

        // Reset first so a reused cell does not keep the unknown state from an earlier entry.
        this.IsUnKnow = false;

        if (this.cDataID == 0)
        {
            switch (this.ChildKind)
            {
                case E_OwnerKind.Character:
                case E_OwnerKind.Equip:
                case E_OwnerKind.Item:
                case E_OwnerKind.ShopItem:
                case E_OwnerKind.Material:
                    this.nameLabel.transform.parent.gameObject.SetActive(false);
                    this.cIcon.gameObject.SetActive(false);
                    this.starManager.Create_Star(0);
                    HideType();
                    HideOwner();
                    HideLock();
                    return;
            }
        }

        if (!this.nameLabel.transform.parent.gameObject.activeSelf)
        {
            this.nameLabel.transform.parent.gameObject.SetActive(true);
        }

        if (!this.cIcon.gameObject.activeSelf)
        {
            this.cIcon.gameObject.SetActive(true);
        }

        if (!this.typeIcon.gameObject.activeSelf)
        {
            this.typeIcon.gameObject.SetActive(true);
        }

        this.nameLabel.text = string.Empty;

        // A flag counts only if both DataID and Kind match, so the same ID unlocked under another
        // kind does not reveal this one. Currency kinds also need a flag.
        if (ManagerSave.Flags.AlbumFlags.FindIndex(p => p.DataID == _dataID && p.Kind == _childKind) < 0)
        {
            this.IsUnKnow = true;
            // The unknown state hides the name row and badge, so the icon is the only hint shown.
            this.nameLabel.transform.parent.gameObject.SetActive(false);
            ManagerBundle.GameBundle.GetSpriteAsync("UI_Icon_Unknow", E_BundleKind.Icon_Others, this.cIcon, true);
            this.starManager.Create_Star(0);
            HideType();
            HideOwner();
            HideLock();
            return;
        }

        switch (this.ChildKind)
        {
            case E_OwnerKind.Character:
                {
                    baseCharacter character = ManagerData.GameData.GetCharacter(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(character.IconID, E_BundleKind.Icon_Characters, this.cIcon, true);
                    this.typeIcon.spriteName = string.Format("UI_GuyIcon_{0:00}", (int)character.Feature);
                    this.nameLabel.text = _showName ? character.Name : string.Format("LV.{0}", 1);
                    this.starManager.Create_Star(0);
                }
                break;
            case E_OwnerKind.Equip:
                {
                    baseEquip equip = ManagerData.GameData.GetEquip(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(equip.IconID, E_BundleKind.Icon_Equips, this.cIcon, true);
                    this.typeIcon.spriteName = "UI_SIcon_" + string.Format("{0:00}", (int)equip.Property);
                    this.nameLabel.text = _showName ? equip.Name : string.Format("LV.{0}", 1);
                    this.starManager.Create_Star(equip.Star);
                }
                break;
            case E_OwnerKind.Item:
                {
                    baseItem item = ManagerData.GameData.GetItem(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(item.IconID, E_BundleKind.Icon_Items, this.cIcon, true);
                    baseSkill skill = ManagerData.GameData.GetSkill(item.SkillID[0]);
                    switch (skill.SkillBaseKind)
                    {
                        case E_SkillBaseKind.Attack:
                            this.typeIcon.spriteName = "UI_SIcon_Attack";
                            break;
                        default:
                            this.typeIcon.spriteName = "UI_SIcon_Assist";
                            break;
                    }

                    if (_showName)
                    {
                        this.nameLabel.text = item.Name;
                    }
                    this.starManager.Create_Star(item.Star);
                }
                break;
            case E_OwnerKind.Material:
                {
                    baseMaterial material = ManagerData.GameData.GetMaterial(_dataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(material.IconID, E_BundleKind.Icon_Materials, this.cIcon, true);
                    HideType();
                    if (_showName)
                    {
                        this.nameLabel.text = material.Name;
                    }

                    this.starManager.Create_Star(material.Star);
                }
                break;
            case E_OwnerKind.Coin:
                {
                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Money", E_BundleKind.Icon_Others, this.cIcon, true);
                    HideType();
                    this.starManager.Create_Star(0);
                }
                break;
            case E_OwnerKind.Crystal:
                {
                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Daimond", E_BundleKind.Icon_Others, this.cIcon, true);
                    HideType();
                    this.starManager.Create_Star(0);
                }
                break;
            case E_OwnerKind.CreativePoint:
                {
                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Point", E_BundleKind.Icon_Others, this.cIcon, true);
                    HideType();
                    this.starManager.Create_Star(0);
                }
                break;
            // Shop items get no icon or label in the album; only the visibility reset above
            // applies.
            case E_OwnerKind.ShopItem:
                {
                    break;
                }
        }
        HideOwner();
        HideLock();
    }

    /// <summary>
    /// Shows a player-owned character found by data ID. Only the Character kind is handled; for any
    /// other current ChildKind the call just clears the label and the friend data. A zero ID hides
    /// the icon, name row and badge.
    /// </summary>
    public void SetData(int _dataID)
    {
        this.cFriend = null;
        this.cDataID = _dataID;
        this.nameLabel.text = string.Empty;
        this.IsNone = false;
        switch (this.ChildKind)
        {
            case E_OwnerKind.Character:
                {
                    // starManager is checked for null here, while most other paths call it
                    // directly.
                    if (this.starManager != null)
                    {
                        this.starManager.Create_Star(0);
                    }

                    if (this.cDataID != 0)
                    {
                        // The character is looked up in the player's save, so a non-zero ID must
                        // belong to a character the player owns.
                        unitCharacter character = ManagerSave.Player.FindCharacter(_dataID);
                        if (this.nameLabel && !this.nameLabel.transform.parent.gameObject.activeSelf)
                        {
                            this.nameLabel.transform.parent.gameObject.SetActive(true);
                        }

                        if (this.cIcon && !this.cIcon.gameObject.activeSelf)
                        {
                            this.cIcon.gameObject.SetActive(true);
                        }

                        // Level is capped at MaxLevel, as in the equipment branch of
                        // SetData(string).
                        this.nameLabel.text = character.Level < character.MaxLevel ? string.Format("LV.{0}", character.Level) : string.Format("LV.{0}", character.MaxLevel);
                        ManagerBundle.GameBundle.GetSpriteAsync(character.Icon, E_BundleKind.Icon_Characters, this.cIcon, true);
                        this.typeIcon.spriteName = string.Format("UI_GuyIcon_{0:00}", (int)character.Feature);
                    }

                    else
                    {
                        if (this.nameLabel)
                        {
                            this.nameLabel.transform.parent.gameObject.SetActive(false);
                        }

                        if (this.cIcon)
                        {
                            this.cIcon.gameObject.SetActive(false);
                        }

                        if (this.typeIcon)
                        {
                            this.typeIcon.gameObject.SetActive(false);
                        }
                    }
                    HideOwner();
                    HideLock();
                }
                break;
        }
    }

    /// <summary>
    /// Shows the first finished product of a recipe, so Finisheds needs at least one entry, and its
    /// data ID and kind become this cell's. The toggle is re-enabled on every call, and the lock
    /// follows the recipe's favorite status.
    /// </summary>
    public void SetMix(baseMix _mix)
    {
        this.cUUID = string.Empty;
        this.cDataID = _mix.Finisheds[0].DataID;
        this.ChildKind = _mix.Finisheds[0].Kind;

        this.IsUnKnow = false;
        if (this.myToggle != null)
        {
            this.myToggle.enabled = true;
        }

        // A zero product ID for an object kind clears the cell before any unlock check.
        if (this.cDataID == 0)
        {
            switch (this.ChildKind)
            {
                case E_OwnerKind.Character:
                case E_OwnerKind.Equip:
                case E_OwnerKind.Item:
                case E_OwnerKind.Material:
                case E_OwnerKind.ShopItem:
                    this.nameLabel.transform.parent.gameObject.SetActive(false);
                    this.cIcon.gameObject.SetActive(false);
                    this.starManager.Create_Star(0);
                    HideType();
                    HideOwner();
                    HideLock();
                    return;
            }
        }

        if (!this.nameLabel.transform.parent.gameObject.activeSelf)
        {
            this.nameLabel.transform.parent.gameObject.SetActive(true);
        }

        if (!this.cIcon.gameObject.activeSelf)
        {
            this.cIcon.gameObject.SetActive(true);
        }

        if (!this.typeIcon.gameObject.activeSelf)
        {
            this.typeIcon.gameObject.SetActive(true);
        }

        this.nameLabel.text = string.Empty;

        // Unlock is keyed by recipe ID, not by product ID, so two recipes for the same product are
        // revealed separately.
        if (!ManagerSave.Flags.MixtableFlags.Contains(_mix.ID))
        {
            this.IsUnKnow = true;
            this.nameLabel.transform.parent.gameObject.SetActive(false);
            ManagerBundle.GameBundle.GetSpriteAsync("UI_Icon_Unknow", E_BundleKind.Icon_Others, this.cIcon, true);
            this.starManager.Create_Star(0);
            // The toggle is turned off only on this path. It is turned back on at the start of this method.
            this.myToggle.enabled = false;
            HideType();
            HideOwner();
            HideLock();
            return;
        }

        // Equip, Item and Material are drawn; a recipe whose product is a Character has no case
        // here.
        switch (this.ChildKind)
        {
            case E_OwnerKind.Equip:
                {
                    baseEquip equip = ManagerData.GameData.GetEquip(this.cDataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(equip.IconID, E_BundleKind.Icon_Equips, this.cIcon, true);
                    this.typeIcon.spriteName = "UI_SIcon_" + string.Format("{0:00}", (int)equip.Property);
                    // Recipe cells always show the product name rather than a level or count.
                    this.nameLabel.text = equip.Name;
                    this.starManager.Create_Star(equip.Star);
                }
                break;
            case E_OwnerKind.Item:
                {
                    baseItem item = ManagerData.GameData.GetItem(this.cDataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(item.IconID, E_BundleKind.Icon_Items, this.cIcon, true);
                    baseSkill skill = ManagerData.GameData.GetSkill(item.SkillID[0]);
                    switch (skill.SkillBaseKind)
                    {
                        case E_SkillBaseKind.Attack:
                            this.typeIcon.spriteName = "UI_SIcon_Attack";
                            break;
                        default:
                            this.typeIcon.spriteName = "UI_SIcon_Assist";
                            break;
                    }
                    this.nameLabel.text = item.Name;
                    this.starManager.Create_Star(item.Star);
                }
                break;
            case E_OwnerKind.Material:
                {
                    baseMaterial material = ManagerData.GameData.GetMaterial(this.cDataID);
                    ManagerBundle.GameBundle.GetSpriteAsync(material.IconID, E_BundleKind.Icon_Materials, this.cIcon, true);
                    HideType();
                    this.nameLabel.text = material.Name;
                    this.starManager.Create_Star(material.Star);
                }
                break;
            case E_OwnerKind.ShopItem:
                {
                    break;
                }
        }
        HideOwner();
        // The favorite lock is keyed by recipe ID as well.
        if (!ManagerSave.Player.FavoriteMixs.Contains(_mix.ID))
        {
            this.HideLock();
        }
        else
        {
            this.ShowLock();
        }
    }

    /// <summary>
    /// Stores the recipe ID read through MixID; SetMix does not set it.
    /// </summary>
    public void SetMixID(int _dataID)
    {
        this.cMixID = _dataID;
    }

    /// <summary>
    /// Marks the cell as a "none" choice with the "Btn_XBox" sprite from the character icon bundle.
    /// The label, badge, stars and stored IDs are left untouched.
    /// </summary>
    public void SetNone()
    {
        this.IsNone = true;

        this.cIcon.gameObject.SetActive(true);
        ManagerBundle.GameBundle.GetSpriteAsync("Btn_XBox", E_BundleKind.Icon_Characters, this.cIcon, true);

        return;
    }

    /// <summary>
    /// Shows only a currency icon: owner, name row, badge and lock are hidden and the stars
    /// cleared. Kinds other than Coin, Crystal and CreativePoint keep the previous icon, and
    /// ChildKind is not changed.
    /// </summary>
    public void SetData(E_OwnerKind _childKind)
    {
        this.oIcon.transform.gameObject.SetActive(false);
        this.nameLabel.transform.parent.gameObject.SetActive(false);
        this.typeIcon.transform.gameObject.SetActive(false);
        this.lockIcon.transform.gameObject.SetActive(false);

        switch (_childKind)
        {
            case E_OwnerKind.Coin:
                ManagerBundle.GameBundle.GetSpriteAsync("UI_Money", E_BundleKind.Icon_Others, this.cIcon, true);
                break;
            case E_OwnerKind.Crystal:
                ManagerBundle.GameBundle.GetSpriteAsync("UI_Daimond", E_BundleKind.Icon_Others, this.cIcon, true);
                break;
            case E_OwnerKind.CreativePoint:
                ManagerBundle.GameBundle.GetSpriteAsync("UI_Point", E_BundleKind.Icon_Others, this.cIcon, true);
                break;
        }

        this.starManager.Create_Star(0);
    }

    /// <summary>
    /// Shows a friend's character with its equipment and keeps both for ShowInfo. The data ID
    /// becomes the friend's, or 0 for a null friend. Only the Character kind is drawn, so it relies
    /// on ChildKind already being Character.
    /// </summary>
    public void SetData(unitCharacter _friend, unitEquip _friEquip)
    {
        this.cFriend = _friend;
        this.cFriEquip = _friEquip;
        this.cDataID = _friend != null ? _friend.DataID : 0;
        this.nameLabel.text = string.Empty;
        switch (this.ChildKind)
        {
            case E_OwnerKind.Character:
                {
                    if (this.starManager)
                    {
                        this.starManager.Create_Star(0);
                    }

                    if (_friend != null)
                    {
                        unitCharacter character = _friend;
                        if (this.nameLabel && !this.nameLabel.transform.parent.gameObject.activeSelf)
                        {
                            this.nameLabel.transform.parent.gameObject.SetActive(true);
                        }

                        if (this.cIcon && !this.cIcon.gameObject.activeSelf)
                        {
                            this.cIcon.gameObject.SetActive(true);
                        }

                        if (this.typeIcon && !this.typeIcon.gameObject.activeSelf)
                        {
                            this.typeIcon.gameObject.SetActive(true);
                        }
                        // Unlike SetData(int), the friend's level is shown without the MaxLevel
                        // cap.
                        this.nameLabel.text = string.Format("LV.{0}", character.Level);
                        ManagerBundle.GameBundle.GetSpriteAsync(character.Icon, E_BundleKind.Icon_Characters, this.cIcon, true);
                        // The badge comes from the equipped item's property, or Physical when the
                        // equip slot's DataID is 0; for example, an unequipped friend gets the
                        // badge for (int)E_Property.Physical.
                        this.typeIcon.spriteName = "UI_SIcon_" + string.Format("{0:00}", (int)(character.Equip.DataID != 0 ? character.Equip.Property : E_Property.Physical));
                    }

                    else
                    {
                        if (this.nameLabel)
                        {
                            this.nameLabel.transform.parent.gameObject.SetActive(false);
                        }

                        if (this.cIcon)
                        {
                            this.cIcon.gameObject.SetActive(false);
                        }

                        if (this.typeIcon)
                        {
                            this.typeIcon.gameObject.SetActive(false);
                        }
                    }
                    // HideType runs after either branch, so the badge ends hidden even when a
                    // friend is set.
                    HideType();
                    HideOwner();
                    HideLock();
                }
                break;
        }
    }

    /// <summary>
    /// Replaces the label with a level; for example, 7 gives "LV.7".
    /// </summary>
    public void SetLevel(int _newLevel)
    {
        this.nameLabel.text = string.Format("LV.{0}", _newLevel);
    }

    /// <summary>
    /// Loads a player-owned character's portrait into the owner icon; the character must exist in
    /// the save. It does not make the owner icon visible; ShowOwner does that.
    /// </summary>
    public void SetOwner(int _dataID)
    {
        unitCharacter character = ManagerSave.Player.FindCharacter(_dataID);
        ManagerBundle.GameBundle.GetSpriteAsync(character.Icon, E_BundleKind.Icon_Characters, this.oIcon, true);
    }

    /// <summary>
    /// Replaces the label text with any message without changing its visibility.
    /// </summary>
    public void SetMsg(string _msg)
    {
        this.nameLabel.text = _msg;
    }

    #endregion

    #region ShowOrHide

    /// <summary>
    /// Non-character cells hide their star row, while character cells hide their name row instead.
    /// The icon, badge and number label are hidden either way.
    /// </summary>
    public void HideSelf()
    {
        this.IsShow = false;
        this.cIcon.gameObject.SetActive(false);
        this.typeIcon.gameObject.SetActive(false);
        if (this.ChildKind != E_OwnerKind.Character)
        {
            this.starManager.HideSelf();
        }

        else
        {
            this.nameLabel.transform.parent.gameObject.SetActive(false);
        }
        this.numLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the icon and, depending on kind, the star row or the name row; the type badge and
    /// number label stay hidden.
    /// </summary>
    public void ShowSelf()
    {
        this.IsShow = true;
        this.cIcon.gameObject.SetActive(true);
        this.typeIcon.gameObject.SetActive(false);
        if (this.ChildKind != E_OwnerKind.Character)
        {
            this.starManager.ShowSelf();
        }

        else
        {
            this.nameLabel.transform.parent.gameObject.SetActive(true);
        }
        this.numLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the label object itself, unlike ShowNameLabel, which activates its parent row.
    /// </summary>
    public void ShowMsg()
    {
        this.nameLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Defers to the StarBoard to show its stars.
    /// </summary>
    public void ShowStar()
    {
        this.starManager.ShowStar();
    }

    /// <summary>
    /// The Show/Hide helpers below check for null, so they are safe on cells whose prefab lacks the
    /// widget.
    /// </summary>
    public void ShowOwner()
    {
        if (this.oIcon != null)
        {
            this.oIcon.gameObject.SetActive(true);
        }
    }

    public void HideOwner()
    {
        if (this.oIcon != null)
        {
            this.oIcon.gameObject.SetActive(false);
        }
    }

    public void ShowLock()
    {
        if (this.lockIcon != null)
        {
            this.lockIcon.gameObject.SetActive(true);
        }
    }

    public void HideLock()
    {
        if (this.lockIcon != null)
        {
            this.lockIcon.gameObject.SetActive(false);
        }
    }

    public void ShowType()
    {
        if (this.typeIcon != null)
        {
            this.typeIcon.gameObject.SetActive(true);
        }
    }

    public void HideType()
    {
        if (this.typeIcon != null)
        {
            this.typeIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The name label is shown and hidden through its parent object, the same row the fill methods
    /// toggle.
    /// </summary>
    public void ShowNameLabel()
    {
        if (this.nameLabel != null)
        {
            this.nameLabel.transform.parent.gameObject.SetActive(true);
        }
    }

    public void HideNameLabel()
    {
        if (this.nameLabel != null)
        {
            this.nameLabel.transform.parent.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// The "new" marker found under "Sprite_New" in Init; it stays null on prefabs without that
    /// child.
    /// </summary>
    UISprite iconNew;
}
