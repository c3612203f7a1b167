/*
 * Serializable style record for one tile state. It holds which back sprites to use, the text and
 * shadow colours, and which icons and texts are visible. DailyBonusElement.SetState applies it
 * field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyBonusElementInfo
{
    public enum State
    {
        Today,
        Tomorrow,
        Taken,
        NotTaken
    }

    public enum BackColorType
    {
        Normal,
        Golden,
        Taken
    }

    public State ElementState;
    public BackColorType BackColor;
    public BackColorType InnerBackColor;
    public Color DailyTextColor;
    public Color DailyNumTextColor;
    public Color RewardNumTextColor;
    public Color RewardNameTextColor;
    public Color RewardNameShadowTextColor;
    public bool DailyTextHasShadow;
    public bool DailyNumTextHasShadow;
    public bool HasRewardNumText;
    public bool HasRewardNameText;
    public bool HasCheckIcon;
    public bool HasNormalIcon;
}
