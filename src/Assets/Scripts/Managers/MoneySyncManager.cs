using Assets.Scripts.Infra;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Keeps the user's balance, the value the balance bars are bound to ("CurrentBalance").
    /// </summary>
    public class MoneySyncManager : GenericSingleton<MoneySyncManager>
    {
        public void AddBalance(long amount)
        {
            // An amount of 0 changes nothing.
            if (amount == 0)
            {
                return;
            }
            GenericSingleton<UserDataManager>.Instance.User.CurrentBalance += amount;
        }

        /// <summary>
        /// An unchanged balance is written (and shown again) only when forced.
        /// </summary>
        public void SetBalance(long balance, bool force = false)
        {
            var user = GenericSingleton<UserDataManager>.Instance.User;
            if (force || user.CurrentBalance != balance)
            {
                user.CurrentBalance = balance;
            }
        }
    }
}
