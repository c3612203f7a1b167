/*
 * Serializable pairing of a back color type with its two sprites.
 */
using UnityEngine;

[System.Serializable]
public class BackSpriteInfo
{
    public DailyBonusElementInfo.BackColorType BackType;
    public Sprite BackSprite;
    public Sprite InnerBackSprite;
}
