/*
 * Fills one achievement row from its definition and the saved progress: title, description,
 * progress bar and count, reward icon and amount, and claim state. Awake caches the child widgets
 * by name, so AchievementInit must run after it for each row shown.
 */
using UnityEngine;
using Util;
using UGui;

public class Button_Achievement : MonoBehaviour
{
    private UILabel AchiTitle;
    private UILabel AchiAbout;
    private UILabel AchiNum;
    private UILabel AchiGiftCount;
    private UISlider AchiLine;
    private UISprite ListIcon;
    private UISprite AchiGift;
    private UIButton BtnAchiGift;
    private UI2DSprite FinishIcon; 

    public int AchiID;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        AchiTitle = GeneralUtility.GetTypeInChildren<UILabel>(transform.FindChild("NameBox"), "Label");
        AchiAbout = GeneralUtility.GetTypeInChildren<UILabel>(transform.FindChild("NameBox"), "About");
        AchiNum = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Num");
        AchiGiftCount = GeneralUtility.GetTypeInChildren<UILabel>(transform, "GiftCount");
        AchiLine = GeneralUtility.GetTypeInChildren<UISlider>(transform, "FinishBar");
        ListIcon = GeneralUtility.GetTypeInChildren<UISprite>(transform, "ListIcon");
        AchiGift = GeneralUtility.GetTypeInChildren<UISprite>(transform, "GifeIcon");
        BtnAchiGift = GeneralUtility.GetTypeInChildren<UIButton>(transform, "AchiButton");
        FinishIcon = GeneralUtility.GetTypeInChildren<UI2DSprite>(transform, "FinishIcon");
    }

    public void AchievementInit(baseAchievement _achi)
    {
        AchiTitle.text = _achi.Name;
        AchiAbout.text = _achi.Description;
        AchiID = _achi.ID;
        // Null when nothing is saved for this achievement yet; every branch below treats that as
        // zero progress and an unclaimed reward.
        unitAchievement _myAchi = ManagerSave.Flags.GetAchievement(_achi.ID);

        float _finish = 0;
        ListIcon.spriteName = "UI_BlackCatLcon_02";
        if (_myAchi != null)
        {
            // Reaching MaxValue hides the bar and shows the claim button; otherwise the fraction
            // fills the bar, e.g. 3 of 10 gives 0.3 and the label 3/10.
            if (_myAchi.CurrentValue >= _achi.MaxValue)
            {
                _finish = 1;
                AchiLine.alpha = 0;
                BtnAchiGift.gameObject.SetActive(true);//領取按鈕
            }
            else
            {
                _finish = (float)_myAchi.CurrentValue / (float)_achi.MaxValue;
                AchiLine.alpha = 1;
                BtnAchiGift.gameObject.SetActive(false);
            }
        }
        else
        {
            AchiLine.alpha = 1;
            BtnAchiGift.gameObject.SetActive(false);
        }
        AchiLine.value = _finish;
        if (_myAchi != null)
        {
            AchiNum.text = string.Format("{0}/{1}", _myAchi.CurrentValue, _achi.MaxValue);
        }
        else
        {
            AchiNum.text = string.Format("{0}/{1}", 0, _achi.MaxValue);
        }


        // Reward kinds not listed here keep whatever sprite the row already had.
        switch (_achi.GiftKind)
        {
            case E_OwnerKind.Coin:
                AchiGift.spriteName = "UI_Info_Money"; ;
                break;
            case E_OwnerKind.Crystal:
                AchiGift.spriteName = "UI_Info_Diamond";
                break;
            case E_OwnerKind.CreativePoint:
                AchiGift.spriteName = "UI_Info_Point";
                break;

        }
        // N0 adds group separators and no decimals, e.g. 12000 shows as 12,000 in cultures that
        // group with commas.
        AchiGiftCount.text =string.Format("{0:N0}",_achi.GiftValue); 



        //領取獎勵判斷
        if (_myAchi == null)
        {
            AchiGift.alpha = 1f;
            FinishIcon.alpha = 0;
        }
        else if (_myAchi.Gift)
        {
            // A claimed reward overrides the branch above: the claim button shown at full progress
            // is hidden again, the finished icon appears and the reward icon fades out.
            ListIcon.spriteName = "UI_BlackCatLcon_01";
            AchiGift.alpha = 0f ;
            FinishIcon.alpha = 1;
            BtnAchiGift.gameObject.SetActive(false);
        }
        else
        {
            AchiGift.alpha = 1f;
            FinishIcon.alpha = 0;
        }

    }
}
