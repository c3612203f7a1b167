/*
 * Plays a scatter wheel animation and then shows the result. Initialize starts one coroutine that
 * shows the multiplier, winds the wheel back, spins it up and slows it down. The coroutine then
 * stops the wheel on the slot for SelectedIndex and shows the total or a free-spins message. After
 * four seconds it dismisses the dialog and runs the callback.
 */
using System.Collections;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (AudioSource))]
public class DreamlandScatterDialog : BaseDialog
{
    public Text MultiplierText;
    public Text TotalWinText;
    public RectTransform Wheel;

    private DreamlandScatterDialogPayload _payload;
    private AudioSource _audio;

    /// <summary>
    /// RequireComponent guarantees that the AudioSource fetched here exists.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        TotalWinText.text = string.Empty;
        _audio = GetComponent<AudioSource>();
    }

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        // This is a direct cast, so a payload of any other type throws InvalidCastException.
        _payload = (DreamlandScatterDialogPayload) payload;
        StartCoroutine(animateWheel());
    }

    private IEnumerator animateWheel()
    {
        MultiplierText.text = string.Format("x{0}", StringFormatHelper.FormatComma(_payload.Multiplier));
        yield return new WaitForSeconds(1f);
        var timeSpent = 0f;
        // Wind-up: the wheel turns backward at 15 degrees per second for one second.
        while (timeSpent < 1f)
        {
	        var rot = Wheel.eulerAngles;
	        var newRotation = Quaternion.Euler(rot.x, Wheel.eulerAngles.y, Wheel.eulerAngles.z - 15*Time.deltaTime);
	        Wheel.rotation = newRotation;
            timeSpent += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        var currentSpeed = 300f;
        timeSpent = 0;
        _audio.Play();
        // Spin-up: the speed starts at 300 and gains 60 degrees per second each second for 2.5
        // seconds, ending near 450.
        while (timeSpent <= 2.5)
        {
	        var rot = Wheel.eulerAngles;
	        var newRotation = Quaternion.Euler(rot.x, Wheel.eulerAngles.y, Wheel.eulerAngles.z + currentSpeed*Time.deltaTime);
	        Wheel.rotation = newRotation;
            currentSpeed += 60 * Time.deltaTime;
            timeSpent += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Slow-down: losing 60 per second each second, the speed takes about 5.8 seconds to fall
        // from 450 to 100.
        while (currentSpeed > 100f)
        {
	        var rot = Wheel.eulerAngles;
	        var newRotation = Quaternion.Euler(rot.x, Wheel.eulerAngles.y, Wheel.eulerAngles.z + currentSpeed*Time.deltaTime);
	        Wheel.rotation = newRotation;
            currentSpeed -= 60 * Time.deltaTime;
            _audio.pitch -= 0.05f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Turns until the whole-degree angle is within 1 of SelectedIndex*45; for example, index 3
        // stops near 135. eulerAngles.z stays within 0 to 359, so only indices 0 to 7 can be
        // reached.
        while (Mathf.Abs(Mathf.FloorToInt(Wheel.eulerAngles.z) - _payload.SelectedIndex*45) > 1f)
        {
            _audio.pitch -= 0.01f * Time.deltaTime;
            var rot = Wheel.eulerAngles;
            var newRotation = Quaternion.Euler(rot.x, Wheel.eulerAngles.y, Wheel.eulerAngles.z + currentSpeed * Time.deltaTime);
            Wheel.rotation = newRotation;
            yield return new WaitForEndOfFrame();
        }
        var r = Wheel.eulerAngles;
        var rot2 = Quaternion.Euler(r.x, Wheel.eulerAngles.y, _payload.SelectedIndex*45);
        Wheel.rotation = rot2;
        _audio.Stop();
        // A total of zero or less shows the free-spins message and no coin shower.
        if (_payload.TotalWin > 0)
        {
            TotalWinText.text = StringFormatHelper.FormatComma(_payload.TotalWin);
            Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(true, 4f));
        }
        else
        {
            TotalWinText.text = "Free Spins!!!";
        }
        yield return new WaitForSeconds(4);
        GameManager.Instance.Sound.StopSound(SoundManager.SoundType.BigWin);
        DismissDialog();
        if (_payload.Callback != null)
        {
            _payload.Callback();
        }
    }
}
