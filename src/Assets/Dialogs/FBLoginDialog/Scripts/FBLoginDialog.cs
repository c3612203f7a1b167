/*
 * Offers the user a Facebook connection in exchange for a bonus whose amount Initialize shows with
 * comma formatting. Sign-in logs an analytics event, disables both buttons and, for the
 * "FB_Log_In_1" prefab, pauses the sync timer and auto-spin before asking LoginManager to log in
 * with DismissDialog as its completion action. Skip logs its own event, resolves the payload's
 * promise with Skipped and dismisses. GetServerData handles a login result: it always dismisses,
 * then either publishes an FBLoginResponsePayload through the messenger or shows a warning.
 */
using System;
using Facebook.Unity;
using Assets.Dialogs.ErrorDialog.Scripts;
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;
using Fabric.Answers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;

namespace Assets.Dialogs.FBLoginDialog.Scripts
{
	/// <summary>
	/// A Dialog which offers the user to connect with facebook for a bonus
	/// </summary>
	public class FBLoginDialog : BaseDialog
	{
	    public Text LoginBonusValue;
		public Button SignInButton;
		public Button SkipButton;

		/// <summary>
		/// Kept so the press handlers can read the prefab name and resolve the promise.
		/// </summary>
		private BaseOpenDialogPayload _payload;
		private const string LestSave = "Last save: ";
		private const string Credits = " credits";
		private const string Level = "Level ";

		public override void Initialize(BaseOpenDialogPayload payload)
		{
		    base.Initialize(payload);

		    _payload = payload;

            // The bonus label is optional; layouts without it just skip the text.
            if (LoginBonusValue != null)
                LoginBonusValue.text = StringFormatHelper.FormatComma(GenericSingleton<GameProperties>.Instance.GameData.Bonus.FacebookConnectBonus);
		}

	    public void OnSignInPress()
        {
        	Answers.LogContentView(
				contentName: "Attempting connection to facebook",
				contentType: "User Bonus Collection",
				contentId: "Bonus-connect-attempt",
				customAttributes: null);
        	LogMessage.Log($"{name}: Connect click");
			GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1.0f);
			// Both buttons stay disabled until the dialog closes, so a second press cannot start
			// another login or a skip.
			SignInButton.interactable = false;
		    SkipButton.interactable = false;
			
			if (_payload.DialogPrefabName == "FB_Log_In_1")
            {
                // pause sync manager and auto spin so it won't interact with the connect spin
                GenericSingleton<SyncManager>.Instance.StopTimer();

                // Auto-spin is only stopped when a slot is loaded.
                if (GameManager.Instance.Slot != null)
                {
                    GameManager.Instance.Slot.ForceAutoSpinStop();
                }
            }

            // Uses the first LoginManager found in the scene; dismissal happens through the passed
            // action.
            FindObjectOfType<LoginManager>().DoFacebookLogin(false, new Action(DismissDialog));
		}

	    public void OnSkipPress()
        {
        	Answers.LogContentView(
				contentName: "User canceled connection to facebook", 
				contentType: "User Bonus Collection", 
				contentId: "Bonus-connect-cancel", 
				customAttributes: null);
        	LogMessage.Log($"{name}: Skip click");
		    // Only the skip path resolves the promise here; sign-in leaves it to the login flow.
		    _payload.PromiseResolver(FBLoginDialogResult.Skipped);
			DismissDialog();
	    }

        private void GetServerData(ILoginResult result)
	    {
		    DismissDialog();

            // A null or empty error string is treated as success.
            if (result.Error.IsNullOrEmpty())
	        {
	            Answers.LogContentView(
	                contentName: "connect to facebook success",
	                contentType: "User Bonus Collection",
	                contentId: "Bonus-connect-success",
	                customAttributes: null);
                var payload = new FBLoginResponsePayload(result);

                Singleton<IMessenger, Messenger>.Default.Publish(payload, false);
	        }
	        else
	        {
	            Answers.LogContentView(
	                contentName: "connect to facebook failed",
	                contentType: "User Bonus Collection",
	                contentId: "Bonus-connect-fail",
	                customAttributes: null);
                ErrorManager.DisplayWarning("Could not connect to Facebook");
	        }
	    }
    }
}
