/*
 * Controls whether a lobby machine button is locked or open, based on MachineUnlockPayload
 * messages. Awake caches the button, finds either a LockedMachine child or a plain Lock child to
 * display the state, and parses MachineId. Start reads the machine's unlock level from its roller
 * info. Each unlock message opens the machine when its id is in the list and locks it otherwise.
 */
using System.Linq;

using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;

using UnityEngine;
using UnityEngine.UI;

using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;

public class LobbyMachine : MonoBehaviour
{
    public GameObject PressedImage;

    public string MachineName;

    public string MachineId;

    private LockedMachine lockedMachine;

    private GameObject lockObject;

    private Button button;

    private long machineId;

    private int _opensAt;

    public LobbyMachine()
    {
    }

    public void Awake()
    {
        button = GetComponent<Button>();
        Messenger.Default.Subscribe<MachineUnlockPayload>(onMachineUnlocked);
        if (transform.Find("LockedMachine") != null)
        {
            lockedMachine = transform.Find("LockedMachine").GetComponent<LockedMachine>();
        }
        else
        {
            lockObject = transform.Find("Lock").gameObject;
        }

        // A MachineId that does not parse as a number becomes -1.
        if (!long.TryParse(MachineId, out machineId))
        {
            machineId = -1;
        }
    }

    private void onMachineUnlocked(MachineUnlockPayload obj)
    {
        var machineUnlocked = obj.MachinesUnlockList.FirstOrDefault(m => m.Id == machineId);
        if (machineUnlocked != null)
        {
            // An open machine passes the user's current level, and a locked one passes the level
            // at which it opens.
            setIsOpen(true, GenericSingleton<UserDataManager>.Instance.User.Level);
        }
        else
        {
            setIsOpen(false, _opensAt);
        }
    }

    public void Start()
    {
        var rollers = Resources.LoadAll<MachineRollerInfo>("RollerInfos");
        var roller = rollers.FirstOrDefault(m => m.Id == machineId);
        // _opensAt is 0 until this runs, so an unlock message handled before Start passes 0. It
        // stays 0 for a MachineId that no roller info has.
        if (roller != null)
        {
            _opensAt = roller.LevelForTier1;
        }
    }

    private void OnDestroy()
    {
        Messenger.Default.Unsubscribe<MachineUnlockPayload>(onMachineUnlocked);
    }

    public void MachineSelected()
    {
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
        PressedImage.SetActive(true);
    }

    private void setIsOpen(bool isOpen, int openLevel)
    {
        // The button can be clicked only while the machine is open. A LockedMachine child receives
        // the level to display; without one, the Lock object is just hidden when the machine is
        // open.
        button.interactable = isOpen;
        if (lockedMachine != null)
        {
            lockedMachine.SetIsOpen(isOpen, openLevel);
        }
        else
        {
            lockObject.SetActive(!isOpen);
        }
    }
}
