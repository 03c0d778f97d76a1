/*
 * Shows a toy's state as idle, working or collectable. The state comes from the buff only when
 * both the shop item and the buff are set, and is idle otherwise. Refresh stores the item and
 * buff, swaps the particle effects whenever the effect names in the item info change, then calls
 * RefreshStatus. RefreshStatus plays or pauses the collect animation, runs the countdown only
 * while working, and picks the icon and effects. The countdown calls RefreshStatus again when it
 * ends, so the display moves on without a new Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UGui;
using ZalviMex;
using ZalviMex.NetworkData;

public class ToyStatusUI : MonoBehaviour
{
    public Image ImageIcon;
    protected Sprite SpriteIdle;
    protected Sprite SpriteWorking;
    protected Sprite SpriteCollect;

    public Canvas PanelCanvas { get; set; }
    public ToyInBase Toy;
    public DOTweenAnimation AniCollect;
    public ImageMaterialSwapRecursive BwCollect;

    public Button ButtonStatus;

    protected ParticleSystem WorkingFx;
    protected ParticleSystem CollectFx;

    public Image ImageProgress;

    public Text TextIdle;

    public unitShopItem ShopItem { get; protected set; }

    public ZalviMex.NetworkData.BuffData Buff { get; protected set; }

    public E_ToyStatus GetStatus()
    {
        // If either reference is null the result is Idle, whatever the buff holds.
        if (ShopItem == null || Buff == null)
        {
            return E_ToyStatus.Idle;
        }
        return Buff.ToyStatus;
    }

    public void Refresh(unitShopItem inShopItem, BuffData inBuff)
    {
        ShopItem = inShopItem;
        Buff = inBuff;

        // A null item hides the panel, but Buff is still replaced.
        if (ShopItem == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Effects are reloaded only when their names differ from the current instances.
        ResetFx(ref WorkingFx, ShopItem.Info.IconWorkingFx);
        ResetFx(ref CollectFx, ShopItem.Info.IconCollectFx);

        RefreshStatus();

        gameObject.SetActive(true);
    }

    void ResortParticle()
    {

    }
    
    public void RefreshFx()
    {
        // With no buff both effects are hidden. A running buff shows the working effect, and a
        // timed-out buff shows the collect effect only when the item is collectable.
        UIHelper.SetActive(WorkingFx, Buff != null && !Buff.IsTimeOut);
        UIHelper.SetActive(CollectFx, Buff != null && Buff.IsTimeOut && ShopItem.Info.IsCollectable);
    }

    public void RefreshIcon()
    {
        if (Buff == null)
        {
            // Reads ShopItem.Info, so ShopItem must be set; RefreshStatus checks this before
            // calling.
            ManagerBundle.GameBundle.GetSpriteAsync(ShopItem.Info.IdleIcon, E_BundleKind.Icon_Others, ImageIcon);
        }
        else if (Buff.IsTimeOut && ShopItem.Info.IsCollectable)
        {
            ManagerBundle.GameBundle.GetSpriteAsync(ShopItem.Info.CollectIcon, E_BundleKind.Icon_Others, ImageIcon);
        }
        else
        {
            // Any other buff, whether still running or timed out but not collectable, shows the
            // working icon.
            ManagerBundle.GameBundle.GetSpriteAsync(ShopItem.Info.WorkingIcon, E_BundleKind.Icon_Others, ImageIcon);
        }
    }

    public TimerUI TimerUi;
    public TimerProgressUI TimerProgress;

    public void RefreshStatus()
    {
        if(ShopItem == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // The collect animation's object is moved back to the origin before it is played or
        // paused.
        AniCollect.gameObject.transform.localPosition = Vector3.zero;

        var status = GetStatus();
        if(status == E_ToyStatus.Collect)
        {
            AniCollect.DOPlay();
        }
        else
        {
            AniCollect.DOPause();
        }

        BwCollect.Active = status == E_ToyStatus.Idle;
        UIHelper.SetActive(TextIdle, status == E_ToyStatus.Idle);

        // The timers run only while working with a positive ShopTime, which the progress bar takes
        // as the full duration.
        if (status == E_ToyStatus.Working && Buff != null && Buff.buff_effect != null && ShopItem.Info.ShopTime > 0)
        {
            // RefreshStatus is passed as the end callback, so when the countdown finishes the
            // status is computed again and the timers are hidden if the toy is no longer working.
            TimerUi.SetCountdownDateTime(Buff.buff_effect.EndTime, RefreshStatus);
            TimerProgress.SetCountdownDateTime(Buff.buff_effect.EndTime, ShopItem.Info.ShopTime);
            UIHelper.SetActive(TimerUi, true);
            UIHelper.SetActive(TimerProgress, true);
        }
        else
        {
            UIHelper.SetActive(TimerUi, false);
            UIHelper.SetActive(TimerProgress, false);
        }

        RefreshIcon();
        RefreshFx();
        // The toy's own effects are refreshed too, so they stay in step with this panel.
        Toy.RefreshFx();
    }

    void ResetIcon(ref Sprite refSprite, string inName)
    {
        if (refSprite != null)
        {
            if (refSprite.name == inName)
            {
                return;
            }

            refSprite = null;
        }

        // The existing sprite is kept if its name already matches; otherwise the sprite is loaded
        // from the icons/others Resources folder.
        refSprite = Resources.Load<Sprite>("icons/others/" + inName);
    }

    void ResetFx(ref ParticleSystem refPartical, string inName)
    {
        if (refPartical != null)
        {
            if (refPartical.name == inName)
            {
                return;
            }

            // The old effect object is destroyed when the name changes, and an empty name leaves
            // no effect at all.
            Destroy(refPartical.gameObject);
            refPartical = null;
        }

        if(string.IsNullOrEmpty(inName))
        {
            return;
        }

        refPartical = Util.ResourceHelper.Load<ParticleSystem>(ManagerInfo.NewUiFxPath + inName);
        if (refPartical != null)
        {
            // The effect starts inactive until RefreshFx turns it on.
            refPartical.gameObject.SetActive(false);
            // Passing false keeps its local values, so the effect sits on the icon with a z offset
            // of -0.01 and uses this panel's layer.
            refPartical.transform.SetParent(ImageIcon.transform, false);
            refPartical.transform.localPosition = new Vector3(0, 0, -0.01f);
            refPartical.gameObject.layer = gameObject.layer;
        }
    }
}
