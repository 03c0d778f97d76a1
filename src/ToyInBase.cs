/*
 * Shows a purchased shop item placed in the base, along with particle effects that reflect its
 * buff. Refresh takes the item and buff, loads the item's picture asynchronously and swaps the
 * working and collect effects. RefreshFx then picks which effect is visible from the buff state,
 * and clicking shows the item's description.
 */
using UnityEngine;
using Util;
using UGui;
using Spine.Unity;
using ZalviMex.NetworkData;
using UnityEngine.UI;

using MessageBox = UGui.MessageBox;
using Object = UnityEngine.Object;

public class ToyInBase : MonoBehaviour
{
    public Image ImageToy;
    public Canvas ToyCanvas;
    private Canvas _panelCanvas;
    public Button ButtonToy;
    protected ParticleSystem WorkingFx;
    protected ParticleSystem CollectFx;

    public BuffData Buff { get; protected set; }
    public BuffEffect Effect { get; protected set; }
    public unitShopItem ShopItem { get; protected set; }

    public Canvas PanelCanvas
    {
        get { return _panelCanvas; }
        // Assigning a panel canvas puts the toy canvas in that canvas's sorting layer at order 1;
        // assigning null leaves it unchanged.
        set
        {
            _panelCanvas = value;
            if (_panelCanvas == null)
            {
                return;
            }
            ToyCanvas.sortingLayerID = _panelCanvas.sortingLayerID;
            ToyCanvas.sortingOrder = 1;
        }
    }

    public void Refresh(unitShopItem inShopItem, ZalviMex.NetworkData.BuffData inData)
    {
        ShopItem = inShopItem;
        Buff = inData;
        // With no item the toy is hidden and nothing else is loaded.
        UIHelper.SetActive(this, (ShopItem != null));
        if (ShopItem == null)
        {
            return;
        }

        ManagerBundle.GameBundle.GetSpriteAsync(ShopItem.Info.PlacePictureId, E_BundleKind.ShopItems, (inSprite) =>
        {
            // The sprite arrives later, so the image is checked again in case it has been
            // destroyed.
            if (ImageToy != null)
            {
                ImageToy.sprite = inSprite;
                ImageToy.SetNativeSize();
            }
        });

        // The image's object name records the last requested picture id.
        if (ImageToy.name != ShopItem.Info.PlacePictureId)
        {
            ManagerBundle.GameBundle.GetSpriteAsync(ShopItem.Info.PlacePictureId, E_BundleKind.ShopItems, (inSprite) =>
            {
                if (ImageToy != null)
                {
                    ImageToy.sprite = inSprite;
                    ImageToy.SetNativeSize();
                }
            });
            ImageToy.name = ShopItem.Info.PlacePictureId;
        }

        ResetFx(ref WorkingFx, ShopItem.Info.ObjectWorkingFx);
        ResetFx(ref CollectFx, ShopItem.Info.ObjectCollectFx);
        RefreshFx();
    }

    public void RefreshFx()
    {
        UIHelper.SetActive(WorkingFx, (Buff != null && Buff.IsTimeOut == false));
        // The collect effect appears once the buff has timed out, except for ExpRate items.
        UIHelper.SetActive(CollectFx, (Buff != null && Buff.IsTimeOut && ShopItem.Info.EffectKind != E_ShopItemEffect.ExpRate));
    }

    public void OnButtonClicked()
    {
        if (ShopItem == null)
        {
            return;
        }

        MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Infomation, ShopItem.Description);
    }

    /// <summary>
    /// Replaces the effect in the referenced field with a fresh instance of the named one. An
    /// effect with the same object name is kept, and an empty name leaves none.
    /// </summary>
    private void ResetFx(ref ParticleSystem refPartical, string inName)
    {
        if (refPartical != null)
        {
            if (refPartical.name == inName)
            {
                return;
            }
            else
            {
                Destroy(refPartical.gameObject);
                refPartical = null;
            }
        }
        if (string.IsNullOrEmpty(inName))
        {
            return;
        }
        refPartical = ResourceHelper.Load<ParticleSystem>(ManagerInfo.NewUiFxPath + inName);
        if (refPartical != null)
        {
            // Loaded effects start hidden until RefreshFx shows them. They are parented without
            // keeping world position, then placed at x 0, the toy's negated local y and z -0.01.
            refPartical.gameObject.SetActive(false);
            refPartical.transform.SetParent(this.transform, false);
            refPartical.transform.localPosition = new Vector3(
                0,
                -this.transform.localPosition.y,
                -0.01f);
            refPartical.gameObject.layer = gameObject.layer;
        }
    }

    private void ResortParticle(ParticleSystem inTarget)
    { if (ToyCanvas == null || inTarget == null)
        {
            return;
        }

        Renderer[] _renders = inTarget.GetComponentsInChildren<Renderer>(true);
        inTarget.gameObject.layer = gameObject.layer;
        foreach (Renderer childRenderer in _renders)
        {
            // Each child renderer keeps its own order relative to the canvas, e.g. canvas order 1
            // and child order 2 give 3; inactive children are included.
            childRenderer.sortingOrder = ToyCanvas.sortingOrder + childRenderer.sortingOrder;
            childRenderer.sortingLayerName = ToyCanvas.sortingLayerName;
        }
    }
}
