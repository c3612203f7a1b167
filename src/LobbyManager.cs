/*
 * Runs the lobby screen. Once asset bundles report loaded, it wires each named machine button to
 * open the machine-choice dialog. While the lobby is enabled, two coroutines count down the shared
 * hourly-bonus time and blink the timer when the bonus is ready. Collecting the bonus posts to the
 * server and opens either the strength game or the bonus dialog, then refreshes the sliders; other
 * handlers call cheat endpoints with the session id.
 */
using Assets.Dialogs.Base.Scripts;
using Assets.Dialogs.DailyBonusDialog.Scripts;
using Assets.Dialogs.HourlyBonusDialog.Scripts;
using Assets.Dialogs.PurchaseDialog.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;
using Assets.Scripts.Network;
using Facebook.Unity;
using Fabric.Answers;
using System;
using System.Collections;
using System.Collections.Generic;
using cyreno.Unity.Infrastructure.Serialization.Json;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class LobbyManager : MonoBehaviour
{
    public Button CollectHourlyBonusButton;
    public Text Timer;
    public GameObject[] TimerBonuSliders;
    public GameObject MachinesHolder;

    public void Start()
    {
        // Machine buttons are set up only after the asset bundle payload arrives; nothing is wired
        // before then.
        Messenger.Default.Subscribe<AssetBunblesFinishedLoadingPayload>(initLobbyMachines);
    }

    void initLobbyMachines(AssetBunblesFinishedLoadingPayload obj)
    {
        var lobbyHolders = MachinesHolder.GetComponentsInChildren<LobbyMachine>();
        foreach (var item in lobbyHolders)
        {
            // Entries with an empty MachineName get no click handler, sprite or tier info.
            if (!string.IsNullOrEmpty(item.MachineName))
            {
                // Id and name are packed as "id,name", for example "12,Dragon", which
                // CallInitMachine splits back. Each iteration captures its own item.
                item.GetComponent<Button>().onClick.AddListener(() => CallInitMachine(String.Format("{0},{1}", item.MachineId, item.MachineName)));
                // The sprite is loaded from Resources at LobbyMachines/<name>_Lobby_Machine, so
                // each machine name needs a matching asset.
                item.GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("LobbyMachines/{0}_Lobby_Machine", item.MachineName));
                // MachineId must parse as a long; a non-numeric id throws and skips the remaining
                // machines.
                MachineTiersController.AddMachineTierInfo(long.Parse(item.MachineId), item.MachineName);
            }
        }
    }

    void OnEnable()
    {
        // Both loops check isActiveAndEnabled, so they end after the lobby is disabled and are
        // started again here on each enable.
        StartCoroutine(countdown());
        StartCoroutine(animateCountdown());
        SetSliders();
    }

    private void SetSliders()
    {
        foreach (var item in TimerBonuSliders)
        {
            item.SetActive(false);
        }

        // After hiding every slider, this shows the first TimerBonusCollectedCount of them. The
        // count must not exceed the array length, because indexing past it throws.
        for (int i = 0; i < GenericSingleton<UserDataManager>.Instance.TimerBonusCollectedCount; i++)
        {
            TimerBonuSliders[i].SetActive(true);
        }
    }

    IEnumerator animateCountdown()
    {
        while (isActiveAndEnabled)
        {
            // While the bonus is ready, the text blinks in two-second cycles; otherwise the loop
            // checks again each second.
            if (GenericSingleton<UserDataManager>.Instance.SecondsRemainingToCollectTimerBonus <= 0)
            {
                for (int i = 0; i < 20; i++)
                {
                    // Alpha drops by 0.05 every 0.05 seconds: i = 0 gives 0.95 and i = 19 gives 0,
                    // a one-second fade out, followed by the reverse fade back up to 1.
                    Timer.color = new Color(Timer.color.r, Timer.color.g, Timer.color.b, 1f - 0.05f * (i + 1));
                    yield return new WaitForSeconds(0.05f);
                }

                for (int i = 0; i < 20; i++)
                {
                    Timer.color = new Color(Timer.color.r, Timer.color.g, Timer.color.b, 0.05f * (i + 1));
                    yield return new WaitForSeconds(0.05f);
                }
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    IEnumerator countdown()
    {
        while (isActiveAndEnabled)
        {
            // A value at or below zero means the bonus can be collected, so the button becomes
            // interactable.
            if (GenericSingleton<UserDataManager>.Instance.SecondsRemainingToCollectTimerBonus <= 0)
            {
                Timer.text = "The bonus is ready!";
                CollectHourlyBonusButton.interactable = true;
            }
            else
            {
                CollectHourlyBonusButton.interactable = false;
                // TimeSpan formats the seconds as hh:mm:ss; for example, 3725 shows as 01:02:05.
                TimeSpan timeSpan = TimeSpan.FromSeconds(GenericSingleton<UserDataManager>.Instance.SecondsRemainingToCollectTimerBonus);
                Timer.text = timeSpan.ToString();
                // The shared remaining time is decremented here once per one-second wait, so the
                // countdown advances only while this coroutine runs.
                GenericSingleton<UserDataManager>.Instance.SecondsRemainingToCollectTimerBonus--;
            }
            
            yield return new WaitForSeconds(1f);
        }
    }

    public void CallInitMachine(string param)
    {
        // Expects "id,name" and uses only the first two comma-separated parts, so a name
        // containing a comma would be cut short.
        string strMachineId = param.Split(',')[0];
        string machineName = param.Split(',')[1];

        Answers.LogContentView("Open Machine Chooser", "User Navigation", string.Format("init-{0}", strMachineId));

        Debug.Log("Pressed Machine, starting init.");
        ChooseRollerOpenPayload choosePayload = new ChooseRollerOpenPayload(DialogPriority.Normal, strMachineId, machineName);

        DialogManager.Instance.ShowNewDialog(choosePayload);
    }  

    public void OnJackpotGame()
    {
        // Reads the JSON text resource named "JackpotGameJson new" and turns its WheelData list
        // into the dialog's array.
        string json = Resources.Load("JackpotGameJson new").ToString();
        var wheelsData = JsonMapper.Default.ToObject<List<WheelData>>(json);
        JackpotGameOpenPayload jackpotPayload = new JackpotGameOpenPayload(DialogPriority.Normal, wheelsData.ToArray());

        DialogManager.Instance.ShowNewDialog(jackpotPayload);
    }   
    

    public void OnDailySpin()
    {
        var param = new ParamList()
        {
            {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId}
        };

        ApiHandler.Post<DailyWheelCheatJson>("BestJackpot/Cheats/DailyWheel", param).Then(result =>
        {
            // Only result code 0 opens the dialog; other codes, and request errors caught below,
            // show nothing.
            if (result.ResultCode == 0)
            {
                DailySpinOpenPayload dailySpinPayload = new DailySpinOpenPayload(DialogPriority.Normal, result.DailyWheel, null);

                DialogManager.Instance.ShowNewDialog(dailySpinPayload);
            }
        }).Catch(err =>
        {
            
        });
    } 

    public void OnLevelUpClick()
    {
        var param = new ParamList()
        {
            {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId}
        };

        // The returned promise is not observed here or in the two cheat calls below, so their
        // outcome is never checked.
        ApiHandler.Get<string>("BestJackpot/Cheats/LevelUp", param);
    }

    public void OnWinJackpot(int machineTier)
    {
        var param = new ParamList()
        {
            {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId},
            {"brandId", ApiHandler.Brand},
            {"userPlatform", (int)LoginManager.UserPlatform}, 
            {"machineTier", machineTier},
        };

        ApiHandler.Get<string>("BestJackpot/Cheats/WinJackpot", param);
    }
    
    public void OnNextSpinWin(int winType)
    {
      

        var param = new ParamList()
        {
            {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId},
            {"winType", winType},
         
        };

        ApiHandler.Get<string>("BestJackpot/Cheats/SetNextSpinWin", param);
    }

    public void OnTestStrengthGame()
    {
        float[] strRows = { 200, 500, 700, 1000, 1200};
        float[] gameRows = {200, 500, 700 };

        var dialog = new StrengthGameDialog.StrengthGameOpenPayload( strRows, gameRows, null);
        DialogManager.Instance.ShowNewDialog(dialog);
    }

    public void OnGiftsClicked()
    {
        var promotionDialog = new DailyBonusOpenDialogPayload(DialogPriority.Normal);
        DialogManager.Instance.ShowNewDialog(promotionDialog);
    }

    public void OnHourlyBonusClicked()
    {
        // Without a Facebook login, a click only offers the Facebook connect dialog.
        if (GenericSingleton<FacebookHelper>.Instance.IsLoggedIn())
        {
            // Disabling the Button component blocks repeat clicks while the request is pending,
            // and both the success and error paths turn it back on. This is separate from
            // interactable, which the countdown controls.
            CollectHourlyBonusButton.enabled = false;

            var param = new ParamList()
            {
                {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId}
            };
           
            ApiHandler.Post<CollectTimerBonusJson>("BestJackpot/Incentives/CollectTimerBonus", param).Then(
                result =>
                {
                    CollectHourlyBonusButton.enabled = true;
                    // A non-zero ResultCode counts as a failure and leaves the timer, balance and
                    // sliders unchanged.
                    if (result.ResultCode != 0)
                    {
                        ErrorManager.DisplayWarning("Can't get hourly bonus. Please try again later.");
                    }
                    else
                    {
                       
                        // A prize response opens the strength game with its values instead of the
                        // plain bonus. This branch updates the collected count but not the
                        // remaining seconds or the balance.
                        if( result.TimerBonusPrizeResponse != null)
                        {
                            Debug.Log("Opening Strength test game!");
                            var dialog = new StrengthGameDialog.StrengthGameOpenPayload(result.TimerBonusPrizeResponse.AvailableValues, result.TimerBonusPrizeResponse.StrikeValues, null);
                            DialogManager.Instance.ShowNewDialog(dialog);

                            GenericSingleton<UserDataManager>.Instance.TimerBonusCollectedCount = result.TimerBonusCollected;
                            SetSliders();
                        }
                        else
                        {
                            var particleRes = Resources.Load("ParticleWinCoinsObject") as GameObject;

                            // The coin particles appear at the button's x and y but keep the
                            // prefab's own z.
                            var particleScreen = GameObject.Instantiate(particleRes, new Vector3(CollectHourlyBonusButton.transform.position.x, CollectHourlyBonusButton.transform.position.y, particleRes.transform.position.z), Quaternion.Euler(Vector3.zero));

                            Answers.LogContentView("Collected hourly bonus", "User Bonus Collection", "Bonus-hourly");

                            // The server's remaining seconds restart the local countdown, and the
                            // balance takes the server's updated value.
                            GenericSingleton<UserDataManager>.Instance.SecondsRemainingToCollectTimerBonus = result.SecondsRemainingToCollectTimerBonus;
                            GenericSingleton<UserDataManager>.Instance.User.CurrentBalance = result.UpdatedBalance;

                            var hourlyBonusDialogPayload = new HourlyBonusDialogPayload(result.BonusAmount);
                            DialogManager.Instance.ShowNewDialog(hourlyBonusDialogPayload);

                            // increase hourly bonus sliders
                            GenericSingleton<UserDataManager>.Instance.TimerBonusCollectedCount = result.TimerBonusCollected;
                            SetSliders();
                        }

                    }
                }).Catch(err =>
            {
                Debug.Log($"Error collecting bonus: {err.Message}");
                CollectHourlyBonusButton.enabled = true;
            });
        }
        else
        {
            Answers.LogContentView("Requested facebook connection from user", "User Bonus Collection", "Bonus-connect-request");

            var FBconnectDialog = new GenericOpenDialogPayload(DialogPriority.High, "FB_Log_In_1");
            DialogManager.Instance.ShowNewDialog(FBconnectDialog);
        }
    }
   
    private void GetServerData(Facebook.Unity.ILoginResult result)
    {        
        var payload = new FBLoginResponsePayload(result);
        Messenger.Default.Publish(payload);
    }

    public void OnPromotionClicked()
    {
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);

        GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "ButtonGetCredits";

        var promotionDialog = new PurchaseOpenDialogPayload(DialogPriority.High, false);
        DialogManager.Instance.ShowNewDialog(promotionDialog);         
    }

  
}
