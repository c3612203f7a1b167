/*
 * A level-up dialog that shows the new level and the coin bonus. At levels 2 and 7 it also shows a
 * machine unlock section, and its button sends the player to the lobby and opens the machine named
 * in the payload. Initialize copies the payload fields and schedules FirewWorksEnd for 2 seconds
 * later. That method starts the unlock animation if the unlock section is active. Both button
 * paths go through dismiss, which runs the payload callback before DismissDialog.
 */
using System;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.LevelupDialog.Scripts
{
    public class LevelupDialogOld : BaseDialog
    {
        public GameObject LevelUpAnimation;
        public Text LevelText;
        public Text BonusText;
        public GameObject MachineUnlock;
        public Text ButtonText;
        public GameObject CollectButton;

        private int _level;
        private int _bonus;
        private Action callback;
        private string _machineName;
        private int _machineId;
        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);
            var data = (LevelupOpenDialogPayload)payload;
            _level = data.Level;
            _bonus = data.Bonus;
            callback = data.action;
            _machineId = data.MachineID;
            _machineName = data.MachineName;
            // FormatComma renders the bonus and " Coins!" is appended to it.
            BonusText.text = StringFormatHelper.FormatComma(_bonus) + " Coins!";

            this.LevelText.text = this._level.ToString();

            if (this._level == 2)
            {
                MachineUnlock.SetActive(true);
                ButtonText.text = "PLAY NOW!";
            }
            else if (this._level == 7)
            {
                MachineUnlock.SetActive(true);
                // At level 7 the machine image under MachineUnlock/machine is replaced by the
                // Resources sprite "best"; the lookup is relative to this dialog, so renaming that
                // child breaks it.
                transform.Find("MachineUnlock/machine").GetComponent<Image>().sprite = Resources.Load<Sprite>("best");
                ButtonText.text = "PLAY NOW!";
            }

            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.LevelUp_Dialog);

            // Invoke finds the method by its string name, so renaming FirewWorksEnd would stop the
            // call without any compile error.
            Invoke("FirewWorksEnd", 2f);
        }

        protected void Start()
        {
        }

        public void ButtonClicked()
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);

            // These levels must stay the same as the ones that turn on MachineUnlock in
            // Initialize.
            if (this._level == 2 || this._level == 7)
            {
                HandleMachineSwitch();
            }
            else
            {
                dismiss();
            }
        }


        public void HandleMachineSwitch()
        {
            // Dismisses first, so the payload callback runs before the switch to the lobby.
            dismiss();

            Singleton<IMessenger, Messenger>.Default.Publish(new GoingToLobbyPayload());

            GameManager.Instance.InitLobby(false);
            // The machine is passed as one "id,name" string built from the payload's MachineID and
            // MachineName.
            GameManager.Instance.LobbyCanvas.GetComponent<LobbyManager>().CallInitMachine(string.Format("{0},{1}",_machineId,_machineName));

        }

        public void dismiss()
        {
            if (callback != null) callback();

            DismissDialog();
        }

        private void FirewWorksEnd()
        {
            if (this.MachineUnlock.activeSelf)
            {
                this.GetComponentInChildren<Animator>().SetTrigger("unlock_machine");
            }
        }
    }
}
