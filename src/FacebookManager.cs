/*
 * Makes sure the Facebook SDK is initialized and reports app activation when the object wakes and
 * each time the app resumes from pause.
 */
using Assets.Dialogs.Base.Scripts;
using Assets.Dialogs.PurchaseDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Network;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public FacebookManager() { }

    private void Awake()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // ActivateApp runs from the init callback because it needs the SDK initialized first.
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app is resuming.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }
}
