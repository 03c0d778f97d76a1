using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// One box of the post-battle lottery (DrawingGiftPage). It first shows the prize it was dealt,
    /// flies from the middle box to its own place and closes over it; a tap on a closed box asks
    /// the page to draw, and the drawn prize is shown when the box opens. Unopened boxes show the
    /// crystal cost of the next draw.
    /// </summary>
    public class GiftBox : MonoBehaviour
    {
        public GeneralIcon GiftIcon;
        public Text CountText;
        public GameObject BoxObject;
        public GameObject CrystalObject;
        public Text CrystalText;
        public Button BoxButton;
        public float MoveTime = 0.5f;

        private NewBattleCache.LotteryCacheData gift;
        private Action<GiftBox> callback;
        private Vector3 homePosition;
        private bool isOpened;
        private bool isClosed;
        private int crystal;

        void Awake()
        {
            if (BoxButton != null)
                BoxButton.onClick.AddListener(OnBoxClick);
        }

        void OnDestroy()
        {
            callback = null;
        }

        /// <summary>
        /// Back to an empty, open box with no cost, at the place the layout gave it.
        /// </summary>
        public void Reset()
        {
            isOpened = false;
            isClosed = false;
            crystal = 0;
            UIHelper.SetActive(BoxObject, false);
            UIHelper.SetActive(GiftIcon, false);
            UIHelper.SetActive(CountText, false);
            UIHelper.SetActive(CrystalObject, false);
        }

        /// <summary>
        /// Remembers the box's own place and puts it on inPosition (the middle box), where
        /// PlayIntoBox starts.
        /// </summary>
        public void SetBoxPosition(Vector3 inPosition)
        {
            homePosition = transform.position;
            transform.position = inPosition;
        }

        public void SetGift(NewBattleCache.LotteryCacheData inGift)
        {
            gift = inGift;
            ShowReward(GiftIcon, CountText, gift);
        }

        public void SetCallback(Action<GiftBox> inCallback)
        {
            callback = inCallback;
        }

        /// <summary>
        /// Shows the dealt prize, moves the box home and then closes it; taps count only once it is
        /// closed.
        /// </summary>
        public void PlayIntoBox()
        {
            transform.DOMove(homePosition, MoveTime).SetEase(Ease.OutSine).OnComplete(() =>
            {
                isClosed = true;
                UIHelper.SetActive(BoxObject, true);
                UIHelper.SetActive(GiftIcon, false);
                UIHelper.SetActive(CountText, false);
                SetCrystal(crystal);
            });
        }

        /// <summary>
        /// The cost of the next draw, shown on closed boxes; 0 (the free first draw) hides it.
        /// </summary>
        public void SetCrystal(int inCrystal)
        {
            crystal = inCrystal;
            UIHelper.SetActive(CrystalObject, isClosed && !isOpened && crystal > 0);
            UIHelper.SetText(CrystalText, crystal.ToString());
        }

        /// <summary>
        /// Opens the box on the prize last given by SetGift; an opened box takes no more taps.
        /// </summary>
        public void ShowOpen()
        {
            isOpened = true;
            UIHelper.SetActive(BoxObject, false);
            UIHelper.SetActive(CrystalObject, false);
            ShowReward(GiftIcon, CountText, gift);
        }

        public void OnBoxClick()
        {
            if (!isClosed || isOpened || callback == null)
                return;
            callback(this);
        }

        /// <summary>
        /// Shows one prize: equipment by its data, items, materials and coin as gifts; crystal and
        /// creative points have no icon and show their count only.
        /// </summary>
        public static void ShowReward(GeneralIcon inIcon, Text inCountText, NewBattleCache.LotteryCacheData inData)
        {
            E_OwnerKind kind = (E_OwnerKind)inData.Kind;
            if (inIcon != null)
            {
                UIHelper.SetActive(inIcon, true);
                if (kind == E_OwnerKind.Equip)
                {
                    unitEquip equip = new unitEquip();
                    equip.Equip_SetInfo(inData.ID);
                    inIcon.Refresh(equip);
                }
                else if (kind == E_OwnerKind.Item || kind == E_OwnerKind.Material || kind == E_OwnerKind.Coin)
                {
                    baseGift reward = new baseGift();
                    reward.GiftKind = kind;
                    reward.GiftID = inData.ID;
                    reward.GiftCount = inData.Count;
                    inIcon.RefreshGift(reward);
                }
                else
                {
                    inIcon.Clear();
                }
            }
            UIHelper.SetActive(inCountText, inData.Count > 0);
            UIHelper.SetText(inCountText, "x" + inData.Count);
        }
    }
}
