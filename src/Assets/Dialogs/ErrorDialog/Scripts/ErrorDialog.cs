/*
 * Shows an error from an ErrorPayload: a title prefab chosen by error type, the message, and a
 * one- or two-button layout. Initialize fills all button labels, then picks the layout: a missing
 * negative label or a Critical error gives the single button. The retry button behaves differently
 * for network errors: it hides the controls, starts ErrorManager.Reconnect on the Context object
 * and, when that finishes, reloads scene 0 or dismisses the dialog depending on RestartApp. For
 * any other type, retry runs the callback and dismisses at once.
 */
using System;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Dialogs.ErrorDialog.Scripts
{
    public class ErrorDialog : BaseDialog
    {
        private enum ButtonType
        {
            Single,
            Dual
        }

        public Transform TitlePlaceholder;
        public Text Content;
        public Button PositiveButton;
        public Button PositiveSingleButton;
        public Button NegativeButton;
        public GameObject WarningPrefab;
        public GameObject ErrorPrefab;
        public GameObject SingleButton;
        public GameObject DualButton;
        private GameObject _title;
        /// <summary>
        /// Starts as Dual and is only ever switched to Single during Initialize.
        /// </summary>
        private ButtonType _buttonType = ButtonType.Dual;

        public ErrorManager.ErrorPayload Error { get; set; }
        public MonoBehaviour Context { get; set; }
        
        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);
            var dialogPayload = (OpenErrorDialogPayload) payload;
            Error = dialogPayload.Error;
			Context = dialogPayload.Context;
            // The buttons' layouts are still inactive: their labels are found among inactive objects.
            PositiveButton.transform.GetComponentInChildren<Text>(true).text = Error.PositiveButtonText;
            PositiveSingleButton.transform.GetComponentInChildren<Text>(true).text = Error.PositiveButtonText;
            NegativeButton.transform.GetComponentInChildren<Text>(true).text = Error.NegativeButtonText;

		    // An empty or null negative label means there is no second choice, so the
		    // single-button layout is used.
		    if (string.IsNullOrEmpty(Error.NegativeButtonText))
			    _buttonType = ButtonType.Single;

            switch (Error.Type)
            {
                case ErrorManager.ErrorType.Warning:
                    _title = Instantiate(WarningPrefab, TitlePlaceholder);
                    break;
                case ErrorManager.ErrorType.Critical:
                    _title = Instantiate(ErrorPrefab, TitlePlaceholder);
					_buttonType = ButtonType.Single;
					break;
				// NetworkError and any unlisted type share the error title and keep whichever
				// layout was chosen above.
				case ErrorManager.ErrorType.NetworkError:
                default:
                    _title = Instantiate(ErrorPrefab, TitlePlaceholder);
                    break;
            }
            _title.transform.localPosition = Vector3.zero;
            Content.text = Error.ErrorMessage;
            
            if(_buttonType == ButtonType.Dual)
                DualButton.SetActive(true);
			else
				SingleButton.SetActive(true);

			// Logs the exception's message when there is one, otherwise the error text shown to
			// the user.
			Debug.LogError($"[{DateTime.Now.TimeOfDay}] [ErrorManager]: '{(Error.Exception != null ? Error.Exception.Message : Error.ErrorMessage)}'");
        }

        public void OnCancelPressed()
        {

            DismissDialog();
        }

	    public void OnRetryPressed()
	    {
            if (Error.Type == ErrorManager.ErrorType.NetworkError)
		    {
				PositiveButton.gameObject.SetActive(false);
				PositiveSingleButton.gameObject.SetActive(false);
				NegativeButton.gameObject.SetActive(false);
				_title.SetActive(false);
				Content.text = "Reconnecting...";
				// The coroutine runs on Context, not on this dialog, so it lives as long as that
				// object.
				Context.StartCoroutine(ErrorManager.Reconnect(() =>
				{
					if(Error.RestartApp)
						SceneManager.LoadScene(0);
					else 
						DismissDialog();
				}));
		    }
			
		    // The callback runs for every error type; for a network error it runs right after
		    // reconnecting starts, not after it ends.
		    if(Error.Callback != null)
				Error.Callback();

			// A network error's dialog is closed by the reconnect completion instead.
			if (Error.Type != ErrorManager.ErrorType.NetworkError)
				DismissDialog();
		}
    }
}
