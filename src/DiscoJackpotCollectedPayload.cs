/*
 * Two message payloads: an empty signal that a disco jackpot was collected, and a win notice
 * carrying which jackpot was hit (yellow, pink or both) and its amount.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Infra;
using UnityEngine;
using UnityEngine.UI;

public class DiscoJackpotCollectedPayload
{
    public DiscoJackpotCollectedPayload()
    {
    }
}

public class DiscoJackpotWinPayload
{
    public enum DiscoJackpotType
    {
        Yellow,
        Pink,
        Both
    };

    public DiscoJackpotWinPayload(DiscoJackpotType type, float amount)
    {
        Type = type;
        Amount = amount;
    }

    public DiscoJackpotType Type { get; set; }
    public float Amount { get; set; }
}
