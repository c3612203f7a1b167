namespace Assets.Scripts.Network
{
    /// <summary>
    /// What asked for the user's info (GetBrandUserInfo's "triggeredFrom"); the reconnect check
    /// sends the same 1 as the login flow.
    /// </summary>
    public enum GetBrandUserInfoTriggers
    {
        LoginFlow = 1
    }
}
