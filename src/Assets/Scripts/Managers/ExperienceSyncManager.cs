/*
 * Changes and reads the user's experience points held by UserDataManager, including progress
 * through the current level as a fraction.
 */
using Assets.Scripts.Infra;
using BRIRENEX.Common.Core;

namespace Assets.Scripts.Managers
{
    public class ExperienceSyncManager : GenericSingleton<ExperienceSyncManager>
    {
        public ExperienceSyncManager() { }

        public void AddExperience(long amount)
        {
            // A zero amount changes nothing and returns early.
            if (amount == 0)
            {
                return;
            }
            GenericSingleton<UserDataManager>.Instance.User.CurrentXP += amount;
        }

        public void SetCurrentExperience(double currentXp)
        {
            GenericSingleton<UserDataManager>.Instance.User.CurrentXP = currentXp;
        }

        public float GetExperiencePercentValue()
        {
            double currentExperience = GenericSingleton<UserDataManager>.Instance.User.CurrentXP;
            double goalExperience = GenericSingleton<UserDataManager>.Instance.NextLevelMinExp;
            double originalLevelExp = GenericSingleton<UserDataManager>.Instance.CurrentLevelMinExp;
            // Example: with the level starting at 1000, the next at 3000 and current experience at
            // 2000, the result is (2000-1000)/(3000-1000) = 0.5. With a level minimum of 0, the
            // raw ratio is used.
            if (originalLevelExp > 0)
            {
                goalExperience -= originalLevelExp;
                currentExperience -= originalLevelExp;
            }
            return (float)(currentExperience / goalExperience);
        }
    }
}
