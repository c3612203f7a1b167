/*
 * Shows a jackpot win panel on a UI Image and withholds the win's amount until the player collects
 * it. A win message deducts its amount from the user's balance and shows a pink, yellow or
 * combined look. Collect credits the shown amount back, publishes a collected message and then
 * shows any pink or yellow win that was deferred. currentShowing and nextShowing form a one-slot
 * queue between the two colours.
 */
using System;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DiscoJackpotBackground : MonoBehaviour
{ 
    
    public Texture YellowJackpotBG;
    public Texture PinkJackpotBG;
    public Texture BigJackpotBG;
    public Text AmountText;
    public Image DoubeWinnerImage;
    private Image _img;
    /// <summary>
    /// _payload is the displayed win that Collect credits; _nextPayload is the newest win, copied
    /// into _payload only when a Show method displays it.
    /// </summary>
    private DiscoJackpotWinPayload _payload;
    private DiscoJackpotWinPayload _nextPayload;

    private enum ShowingTypes
    {
        Pink,
        Yellow,
        None
    };
    
    private ShowingTypes currentShowing = ShowingTypes.None;
    private ShowingTypes nextShowing = ShowingTypes.None;
    
    void Awake()
    {
        _img = GetComponent<Image>();
        Messenger.Default.Subscribe<DiscoJackpotWinPayload>(onWin);
        Hide();
    }

    void onWin(DiscoJackpotWinPayload obj)
    {
        // The win becomes the shown one when it is shown, now or after Collect if it waits.
        _nextPayload = obj;
        // Deducted on arrival even when the display is deferred.
        GenericSingleton<UserDataManager>.Instance.User.CurrentBalance -= obj.Amount;
        if (obj.Type == DiscoJackpotWinPayload.DiscoJackpotType.Pink)
        {
            ShowPink();
        }
        else if (obj.Type == DiscoJackpotWinPayload.DiscoJackpotType.Both)
        {
            ShowBoth();
        }
        else
        {
            ShowYellow();
        }
    }

    /// <summary>
    /// Never defers and leaves currentShowing unchanged.
    /// </summary>
    public void ShowBoth()
    {
        _payload = _nextPayload;
        AmountText.text = StringFormatHelper.FormatComma(_payload.Amount);
        DoubeWinnerImage.gameObject.SetActive(true);
        _img.material.SetTexture("_MainTex", BigJackpotBG);
        gameObject.SetActive(true);
    }
    
    public void ShowPink()
    {
        // Pink waits only while yellow is up: with yellow shown, a pink win sets nextShowing to
        // Pink and the panel stays yellow until Collect.
        if (currentShowing == ShowingTypes.Yellow)
        {
            nextShowing = ShowingTypes.Pink;
            return;
        }
        currentShowing = ShowingTypes.Pink;
        _payload = _nextPayload;
        AmountText.text = StringFormatHelper.FormatComma(_payload.Amount);
        GameManager.Instance.Sound.PlaySound( SoundManager.SoundType.LeftJackpotPink);
        DoubeWinnerImage.gameObject.SetActive(false);
        _img.material.SetTexture("_MainTex", PinkJackpotBG);
        gameObject.SetActive(true);
    }
    
    public void ShowYellow()
    {
        if (currentShowing == ShowingTypes.Pink)
        {
            nextShowing = ShowingTypes.Yellow;
            return;
        }
        currentShowing = ShowingTypes.Yellow;
        _payload = _nextPayload;
        AmountText.text = StringFormatHelper.FormatComma(_payload.Amount);
        GameManager.Instance.Sound.PlaySound( SoundManager.SoundType.WinningQueen);
        DoubeWinnerImage.gameObject.SetActive(false);
        _img.material.SetTexture("_MainTex", YellowJackpotBG);
        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Collect()
    {
        
        // Credits the displayed win, not a deferred one still waiting in _nextPayload.
        GenericSingleton<UserDataManager>.Instance.User.CurrentBalance += _payload.Amount;
        Messenger.Default.Publish(new DiscoJackpotCollectedPayload());
        Hide();
        // Reset before the queue check so the Show call below displays instead of deferring again.
        currentShowing = ShowingTypes.None;
        
        if (nextShowing == ShowingTypes.Pink)
        {
            nextShowing = ShowingTypes.None;
            ShowPink();
        }
        else if (nextShowing == ShowingTypes.Yellow)
        {
            nextShowing = ShowingTypes.None;
            ShowYellow();
        }
        
    }
    
    
    void OnDestroy()
    {
        Messenger.Default.Unsubscribe<DiscoJackpotWinPayload>(onWin);
    }
    
}
