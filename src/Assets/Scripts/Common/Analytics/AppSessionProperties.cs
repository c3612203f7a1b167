/*
 * Keeps session counters and sums in one shared GenericSingleton instance, as plain public fields
 * that callers set directly.
 */
using Assets.Scripts.Infra;

namespace Assets.Scripts.Common.Analytics
{
    public class AppSessionProperties : GenericSingleton<AppSessionProperties>
    {
        public int SessionSpinCount;
        
        public int SessionCreditsSpent;
        
        public int SessionCreditsWon;

        public int SessionCreditsBought;

        public int SessionPurchaseCount;
        
        public float SessionBonusCollectedSum;
    }
}
