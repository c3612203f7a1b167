/*
 * Runs the settings screen. It offers volume sliders that write straight into the game's sound
 * manager, a rate button, a Facebook login entry, links to legal pages, a support mail and a
 * version label. Start reads the current volumes, caches the Animator and shows the app version.
 * The rate button only starts an animation; the store page opens later, from
 * OnRateUsAnimationEnded.
 */
using System;
using Facebook.Unity;
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.SettingsDialog.Scripts
{
	public class SettingsDialog : BaseDialog
	{
		/// <summary>
		/// Recipient of the mail built in OnSupportPress.
		/// </summary>
		private const string SUPPORT_EMAIL = "support@slots-mail.example";

        #region Inspector Finals
        public Slider SoundVolume;
        public Slider MusicVolume;
        public Button RateUsButton;
		public Button LoginFacebookButton;
        public Text LoginButtonTitle;
		public Button TermsButton;
		public Button PrivacyButton;
		public Text NotificationBadgeText;
		public Text VersionText;
		#endregion

        /// <summary>
        /// Cached in Start and used by OnRateUsPress to fire the fill animation.
        /// </summary>
        private Animator _animator;

        #region Methods
        /// <summary>
        /// Seeds the sliders from the sound manager so they open at the volumes currently in
        /// effect.
        /// </summary>
        private void Start()
        {
	        _animator = GetComponent<Animator>();
            SoundVolume.value = GameManager.Instance.Sound.SoundVolume;
            MusicVolume.value = GameManager.Instance.Sound.MusicVolume;
	        VersionText.text = string.Format("Version: {0}", Application.version);

	        UpdateNotificationBadgeStatus();
        }

        private void OnDestroy()
        {
	        UpdateNotificationBadgeStatus();
        }

	    private void UpdateNotificationBadgeStatus()
	    {
	    }

        /// <summary>
        /// The slider value is passed through unchanged, so the slider's range sets the volume
        /// range.
        /// </summary>
        public void OnSoundChange(float value)
        {
            GameManager.Instance.Sound.SoundVolume = value;
        }

        public void OnMusicChange(float value)
        {
            GameManager.Instance.Sound.MusicVolume = value;
        }

        public void OnRateUsPress()
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
            // The store page opens in OnRateUsAnimationEnded, not here.
            _animator.SetTrigger("FillTrigger");
        }

        public void OnRateUsAnimationEnded()
        {
            LogMessage.Log(string.Format("{0}: RateUs click", name), LogMessage.LogType.Info);
            // Appends the app's bundle identifier to the market details URI, so the store opens on
            // this app's own page.
            var appname = Application.identifier;
            Application.OpenURL("market://details?id=" + appname);
        }

	    public void OnFacebookLoginPress()
	    {
		    LogMessage.Log(string.Format("{0}: FacebookLogin click", name), LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);

		    // Stops the sync timer and any auto-spin before starting the login. DismissDialog is
		    // passed as the callback, so the dialog closes when the login manager invokes it.
		    GenericSingleton<SyncManager>.Instance.StopTimer();

		    if (GameManager.Instance.Slot != null)
		    {
			    GameManager.Instance.Slot.ForceAutoSpinStop();
		    }

            // Requires a LoginManager in the scene. Without one, FindObjectOfType returns null and
            // this line throws.
            FindObjectOfType<LoginManager>().DoFacebookLogin(false, DismissDialog);
	    }

	    private void GetServerData(ILoginResult result)
	    {
			DismissDialog();

		    if (result.Error.IsNullOrEmpty())
		    {
			    var fbLoginResponsePayload = new FBLoginResponsePayload(result);
				Singleton<IMessenger, Messenger>.Default.Publish(fbLoginResponsePayload);
		    }
		    else
		    {
				LogMessage.Log("Facebook login FAILED: " + result.Error, LogMessage.LogType.Warning);
				ErrorManager.DisplayWarning("Could not connect to Facebook");
		    }
	    }

		public void OnTermsOfServicePressed()
		{
			Application.OpenURL("http://google.com");
		}

	    public void OnPrivacyPolicyPressed()
	    {
			Application.OpenURL("http://google.com");
	    }

	    public void OnTermsPress()
        {
            LogMessage.Log(string.Format("{0}: Terms click", name), LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
            Application.OpenURL("http://legal.example/termsofservice.php");
        }

        public void OnPrivacyPress()
        {
            LogMessage.Log(string.Format("{0}: Privacy click", name), LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
            Application.OpenURL("http://legal.example/privacy.php");
        }

	    public void OnSupportPress()
	    {
			LogMessage.Log(string.Format("{0}: Support click", name), LogMessage.LogType.Info);
			GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
            Application.OpenURL("mailto:" + SUPPORT_EMAIL + "?subject=" + "Support" + "&body=" + WWW.EscapeURL("\r\n\r\n" + "Manual support request").Replace("+", "%20"));
		}

	    /// <summary>
	    /// Draws a 500 by 25 pixel label, 15 pixels from the left and 30 above the bottom. It shows
	    /// the platform, the game version, the Unity version in parentheses and the first seven
	    /// characters of the commit version in brackets. LatestCommitVersion must hold at least
	    /// seven characters, or Substring throws ArgumentOutOfRangeException on every draw.
	    /// </summary>
	    protected void OnGUI()
	    {
			Rect labelRect = new Rect(15, Screen.height - 30, 500, 25);
		    var version = GenericSingleton<GameProperties>.Instance.Settings.GameVersion;
		    var comitVersion = GenericSingleton<GameProperties>.Instance.Settings.LatestCommitVersion.Substring(0, 7);
			GUI.Label(labelRect, string.Format("{0} {1} ({2}) [{3}]", Application.platform, version, Application.unityVersion, comitVersion));
	    }

	    #endregion
    }
}
