/*
 * Serializable reward sprite and display name, read by DailyBonusElement.SetDayNum.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardIconInfo
{
    public Sprite RewardSprite;
    public string RewardName;
}
