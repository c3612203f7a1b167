/*
 * Pages through a paytable by showing one background image at a time. Start caches the child
 * images named "Background_0" up to "Background_{TotalPageCount-1}", hides all but the first and
 * sets the arrow buttons. GoFwd and GoBack then swap the visible image, and each arrow stays
 * enabled only while another page exists in its direction.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.PaytableDialog.Scripts
{
    public class PaytableDialog : BaseDialog
    {
        #region Fields

        public int TotalPageCount;
        public Button ButtonFwd;
        public Button ButtonBack;

        /// <summary>
        /// Index into _backgrounds of the page now shown; starts at 0.
        /// </summary>
        private int _currentPage;
        private readonly List<Image> _backgrounds = new List<Image>();

        #endregion

        #region Methods

        private void Start()
        {
            if (ButtonFwd)
            {
                ButtonFwd.interactable = TotalPageCount > 1;
            }

            if (ButtonBack)
            {
                ButtonBack.interactable = false;
            }

            // With one page or none, no backgrounds are collected and both arrows stay disabled,
            // so the buttons cannot reach the paging methods.
            if (TotalPageCount <= 1)
                return;

            for (var i = 0; i < TotalPageCount; i++)
            {
                _backgrounds.Add(transform.Find("Background_" + i).GetComponent<Image>());
                _backgrounds[i].enabled = false;
            }

            _backgrounds[0].enabled = true;
        }

        public void GoFwd()
        {
            ButtonBack.interactable = true;

            _backgrounds[_currentPage].enabled = false;

            _currentPage++;

            _backgrounds[_currentPage].enabled = true;

            // For TotalPageCount 3 the pages go 0, 1, 2. At page 2 the forward arrow is turned
            // off, so it cannot be pressed to step past the list.
            if (_currentPage == TotalPageCount - 1)
            {
                ButtonFwd.interactable = false;
            }
        }

        public void GoBack()
        {
            ButtonFwd.interactable = true;

            _backgrounds[_currentPage].enabled = false;

            _currentPage--;

            _backgrounds[_currentPage].enabled = true;

            if (_currentPage == 0)
            {
                ButtonBack.interactable = false;
            }
        }

        public override bool IsDismissible()
        {
            return true;
        }

        #endregion
    }
}
