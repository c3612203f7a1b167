/*
 * Drives one day's tile in the daily bonus dialog. NewInstance loads the prefab and parents it.
 * Awake caches the shadow components of three texts. SetState restyles the tile from the style
 * record that DailyBonusDialog returns for the given state. SetDayNum and SetRewardAmount fill in
 * the day's icon, name and amount. The collect button forwards presses to the ButtonPressCollect
 * delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusElement : MonoBehaviour
{
    /// <summary>
    /// Handlers receive the collect button that was pressed.
    /// </summary>
    public delegate void ButtonPressCollectEvent(Button button);
    public ButtonPressCollectEvent ButtonPressCollect;

    [SerializeField] private Image imageBack;
    [SerializeField] private Text textDay;
    [SerializeField] private Text textDayNum;
    [SerializeField] private List<Image> imageInnerBacks;
    [SerializeField] private Image imageRewardIcon;
    [SerializeField] private Image imageCheckIcon;
    [SerializeField] private Text textRewardNum;
    [SerializeField] private Text textRewardName;
    [SerializeField] private Button buttonCollect;

    private Shadow textDayShadow;
    private Shadow textDayNumShadow;
    private Shadow textRewardNameShadow;

    public void Awake()
    {
    	textDayShadow = textDay.GetComponent<Shadow>();
    	textDayNumShadow = textDayNum.GetComponent<Shadow>();
    	textRewardNameShadow = textRewardName.GetComponent<Shadow>();
    }

    /// <summary>
    /// SetParent keeps the world transform by default, so the local scale is reset to 1 afterwards
    /// to cancel any scaling from the parent.
    /// </summary>
    public static DailyBonusElement NewInstance(Transform parent)
    {
        GameObject dailyElementParent = Instantiate(Resources.Load("Prefabs/DailyBonusElement") as GameObject);
        dailyElementParent.transform.SetParent(parent);
        dailyElementParent.transform.localScale = new Vector3(1, 1, 1);
        return dailyElementParent.GetComponent<DailyBonusElement>();
    }

    /// <summary>
    /// Needs the shadows cached in Awake. Only the Today state shows the collect button; every
    /// other state hides it.
    /// </summary>
    public void SetState(DailyBonusElementInfo.State state)
    {
        DailyBonusElementInfo info = Assets.Dialogs.DailyBonusDialog.Scripts.DailyBonusDialog.GetDailyInfo(state);

        imageBack.sprite = Assets.Dialogs.DailyBonusDialog.Scripts.DailyBonusDialog.GetBackSpriteInfo(info.BackColor).BackSprite;
        textDay.color = info.DailyTextColor;
        textDayNum.color = info.DailyNumTextColor;
        foreach (Image innerBack in imageInnerBacks)
        {
        	innerBack.sprite = Assets.Dialogs.DailyBonusDialog.Scripts.DailyBonusDialog.GetBackSpriteInfo(info.InnerBackColor).InnerBackSprite;
        }
        imageRewardIcon.gameObject.SetActive(info.HasNormalIcon);
        imageCheckIcon.gameObject.SetActive(info.HasCheckIcon);
        textRewardNum.color = info.RewardNumTextColor;
        textRewardName.color = info.RewardNameTextColor;
        textRewardNameShadow.effectColor = info.RewardNameShadowTextColor;
        textDayShadow.enabled = info.DailyTextHasShadow;
        textDayNumShadow.enabled = info.DailyNumTextHasShadow;
        textRewardName.gameObject.SetActive(info.HasRewardNameText);
        textRewardNum.gameObject.SetActive(info.HasRewardNumText);
        buttonCollect.gameObject.SetActive(state == DailyBonusElementInfo.State.Today);
    }

    /// <summary>
    /// The icon's RectTransform is sized to the sprite's bounds, so each reward icon keeps its own
    /// proportions.
    /// </summary>
    public void SetDayNum(int num)
    {
    	RewardIconInfo rewardIconInfo = Assets.Dialogs.DailyBonusDialog.Scripts.DailyBonusDialog.GetRewardIconInfo(num);
    	textDayNum.text = num.ToString();
    	textRewardName.text = rewardIconInfo.RewardName;
    	imageRewardIcon.sprite = rewardIconInfo.RewardSprite;
    	imageRewardIcon.rectTransform.sizeDelta = new Vector2(rewardIconInfo.RewardSprite.bounds.size.x, rewardIconInfo.RewardSprite.bounds.size.y);
    }

    /// <summary>
    /// The N0 format rounds to a whole number and adds group separators. For example, 12500.6 shows
    /// as "12,501" under an English culture.
    /// </summary>
    public void SetRewardAmount(double amount)
    {
        textRewardNum.text = amount.ToString("N0");
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    public void ButtonPressedCollect()
    {
        if (ButtonPressCollect != null)
        {
            ButtonPressCollect(buttonCollect);
        }
    }
}
