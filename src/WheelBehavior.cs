/*
 * Builds and spins a jackpot wheel. Each call to Init reads the prize from the element at
 * SelectedIndex. Only the first call builds the slices: sliceAmount copies of the slice template,
 * each rotated a further sliceAngle degrees and styled by its element type. Init must run before
 * SpinCW or SpinCCW, which read the slice list. Each spin winds up along a curve, turns at a
 * constant speed, runs on until it nears the target, then slows and snaps to it. Finally it
 * publishes a WheelSpinFinishedPayload with the wheel number and the prize chosen in Init;
 * resultIndex only decides where the wheel stops.
 */
using Assets.Dialogs.JackpotGameWinDialog.Scripts;
using Assets.Scripts.Helpers;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using System;
using System.Collections;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class WheelBehavior : MonoBehaviour
{
    public GameObject slice;
    /// <summary>
    /// With the defaults, 30 slices of 12 degrees make a full 360 degree circle. The wheel data
    /// must hold at least sliceAmount elements, since each slice reads AvailableElements[i].
    /// </summary>
    public int sliceAmount = 30;

    public Color[] sliceColors;

    public Color TicketColor;
    public Color JackpotColor;
    public Color JackpotTextColor;

    /// <summary>
    /// Angle between neighbouring slices: slice i is rotated sliceAngle * i degrees, so slice 5
    /// sits at 60 degrees with the default.
    /// </summary>
    public float sliceAngle = 12f;

    /// <summary>
    /// The spins read entries 0 and 2, so at least three curves are needed.
    /// </summary>
    public AnimationCurve[] animationCurves;

    private bool isAlreadyInit = false;
    private GameObject[] sliceList;

    [HideInInspector]
    public bool isSpinning;

    private long moneyWon;
    private JackpotGameWinOpenPayload.JackpotWinType winType;

    public void Init(WheelData data)
    {
        this.isSpinning = false;

        // A SelectedIndex of -1 falls back to the first element.
        int selectedIndex = data.SelectedIndex == -1 ? 0 : data.SelectedIndex;
        moneyWon = Convert.ToInt64(data.AvailableElements[selectedIndex].Value);
        // Enum.Parse is case-sensitive and throws ArgumentException for a Type string that names
        // no JackpotWinType member.
        winType = (JackpotGameWinOpenPayload.JackpotWinType) Enum.Parse(typeof(JackpotGameWinOpenPayload.JackpotWinType), data.AvailableElements[selectedIndex].Type);

        // Later calls only update the prize; the slices keep the look built from the first data.
        if (isAlreadyInit) return;

        sliceList = new GameObject[sliceAmount];

        for (int i = 0; i < sliceAmount; i++)
        {
            var sliceObj = Instantiate(slice, Vector3.zero, Quaternion.Euler(0, 0, sliceAngle * i));
            var jackpotWheelSlice = sliceObj.GetComponent<JackpotWheelSlice>();

            switch (((JackpotGameWinOpenPayload.JackpotWinType)Enum.Parse(typeof(JackpotGameWinOpenPayload.JackpotWinType), data.AvailableElements[i].Type)))
            {
                case JackpotGameWinOpenPayload.JackpotWinType.Coins:
                    jackpotWheelSlice.text.text = this.formatNumber(data.AvailableElements[i].Value);
                    // Colors cycle by index: with 3 slice colors, slice 4 gets color 1. An empty
                    // array throws on the modulo.
                    sliceObj.GetComponent<Image>().color = sliceColors[i % sliceColors.Length];
                    break;
                case JackpotGameWinOpenPayload.JackpotWinType.Ticket:
                    jackpotWheelSlice.text.gameObject.SetActive(false);
                    jackpotWheelSlice.ticket.SetActive(true);
                    sliceObj.GetComponent<Image>().color = TicketColor;
                    break;
                case JackpotGameWinOpenPayload.JackpotWinType.Mini:
                    jackpotWheelSlice.text.text = "MINI";
                    sliceObj.GetComponent<Image>().color = JackpotColor;
                    jackpotWheelSlice.text.color = JackpotTextColor;
                    break;
                case JackpotGameWinOpenPayload.JackpotWinType.Minor:
                    jackpotWheelSlice.text.text = "MINOR";
                    sliceObj.GetComponent<Image>().color = JackpotColor;
                    jackpotWheelSlice.text.color = JackpotTextColor;
                    break;
                case JackpotGameWinOpenPayload.JackpotWinType.Major:
                    jackpotWheelSlice.text.text = "MAJOR";
                    sliceObj.GetComponent<Image>().color = JackpotColor;
                    jackpotWheelSlice.text.color = JackpotTextColor;
                    break;
                case JackpotGameWinOpenPayload.JackpotWinType.Best:
                    jackpotWheelSlice.text.text = "BEST";
                    sliceObj.GetComponent<Image>().color = JackpotColor;
                    jackpotWheelSlice.text.color = JackpotTextColor;
                    break;
                case JackpotGameWinOpenPayload.JackpotWinType.DoubleWheels:
                    // Multiplier slices show the value with N0 grouping in the current culture
                    // plus "x", so 2 becomes "2x".
                    jackpotWheelSlice.text.text = data.AvailableElements[i].Value.ToString("N0") + "x";
                    sliceObj.GetComponent<Image>().color = sliceColors[i % sliceColors.Length];
                    break;
            }

            sliceObj.transform.SetParent(transform);
            sliceObj.transform.localScale = Vector3.one;
            sliceObj.name = "Slice " + i;

            sliceList[i] = sliceObj;

            // Position is reset after parenting so every slice turns about the wheel's center.
            sliceObj.transform.localPosition = Vector3.zero;
        }

        // The template is hidden once all copies exist, and the flag stops later Init calls from
        // building the slices again.
        slice.SetActive(false);
        isAlreadyInit = true;
    }

    /// <summary>
    /// Rounds to about three significant digits in steps of 5 at the third digit. For 12345, digits
    /// is 5 and n is 100, so 12345 / 5 / 100 = 24.69, which rounds to 25 and gives 25 * 5 * 100 =
    /// 12500. For 47, n is 0.1, so the value stays 47.
    /// </summary>
    double round(double num)
    {
        int digits = (int)Math.Floor(Math.Log10(num) + 1);

        double n = Math.Pow(10, digits - 3);

        return Math.Round(num / 5d / n, MidpointRounding.AwayFromZero) * 5 * n;
    }

    /// <summary>
    /// Turns each trailing group of three zeros into K. Reversing first makes Replace work from the
    /// right end: 25000 becomes "00052", then "K52", which reads "25K". 1000000 becomes "1KK", and
    /// 12500 stays "12500" because it ends in only two zeros.
    /// </summary>
    private string formatNumber(double num)
    {
        double first_digits = round(num);

        char[] amt = first_digits.ToString().ToCharArray();

        Array.Reverse(amt);

        amt = new string(amt).Replace("000", "K").ToCharArray();

        Array.Reverse(amt);

        return new string(amt);
    }

    /// <summary>
    /// Clockwise spin in four phases: a 2.8 second wind-up scaled by curve 0, then 2 seconds at 360
    /// degrees per second starting from angle 0, then more of the same until the angle is within 5
    /// degrees of the target, then a slowdown. The slowdown runs for at least one second at no less
    /// than 0.3 of full speed, or 108 degrees per second. It keeps going until the wheel is back
    /// within 5 degrees of the target, which makes about one more full turn.
    /// </summary>
    public IEnumerator SpinCW(int resultIndex, int wheelNum)
    {
        float timer = 0;
        float time = 2.8f;
        float targetSpeed = 360;

        transform.eulerAngles = Vector3.zero;


        isSpinning = true;
        // Rotating the wheel by 360 minus the slice's own angle brings the chosen slice to where
        // slice 0 sits at rest; for slice 0 the target is 360.
        float resultAngle = 360 - sliceList[resultIndex].transform.eulerAngles.z;
        Debug.Log("result angle: " + resultAngle);

        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.WheelStart);
        // The spinning loop sound starts 1.1 seconds into the wind-up and is replaced by the
        // stopping sound 0.8 seconds into the constant-speed phase.
        StartCoroutine(playDelayedWheelSoundEnumerator());

        while (timer < time)
        {
            float angle = timer * targetSpeed * animationCurves[0].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0, 0, angle);

            timer += Time.deltaTime;
            yield return null;
        }

        Debug.Log("---finished wheel winding");

        timer = 0;
        time = 2f;

        bool isSoundSwitched = false;

        while (timer < time)
        {
            float angle = (timer) * targetSpeed;
            transform.eulerAngles = new Vector3(0, 0, angle);

            timer += Time.deltaTime;

            if (timer >= 0.8 && !isSoundSwitched)
            {
                isSoundSwitched = true;
                GameManager.Instance.Sound.StopSound(SoundManager.SoundType.WheelSpinning_loopable, 0f);
                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.WheelStopping_decreasing);
            }


            yield return null;
        }

        while (transform.eulerAngles.z > resultAngle + 5 || transform.eulerAngles.z < resultAngle - 5)
        {
            float angle = timer * targetSpeed;
            transform.eulerAngles = new Vector3(0, 0, angle);

            timer += Time.deltaTime;

            yield return null;
        }

        // Snaps to the exact target before the slowdown starts from it.
        transform.eulerAngles = new Vector3(0, 0, resultAngle);

        Debug.Log("---finished wheel fake spin");

        float delta = 0;
        timer = 0;

        Vector3 currentAngles = transform.eulerAngles;
        Debug.LogError("slowing down");
        while (delta < 1f || Vector3.Distance(transform.eulerAngles, new Vector3(0, 0, resultAngle)) > 5f)
        {
            float speedFactor = Math.Max(animationCurves[2].Evaluate(delta), 0.3f);

            delta += (Time.deltaTime / 1f);
            float angle = transform.eulerAngles.z + Time.deltaTime * targetSpeed * speedFactor;

            transform.eulerAngles = new Vector3(0, 0, angle);

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.eulerAngles = new Vector3(0, 0, resultAngle);

        Debug.Log("---stopped spinning");
        // isSpinning turns false before the 0.1 second pause and the finish message.
        isSpinning = false;

        yield return new WaitForSeconds(0.1f);

        Singleton<IMessenger, Messenger>.Default.Publish(new WheelSpinFinishedPayload(wheelNum, moneyWon, winType));
    }

    /// <summary>
    /// Counter-clockwise version of SpinCW: the angles are negated, the wind-up lasts 4 seconds and
    /// the constant phase 1 second, and it plays no wheel sounds. Unity stores the negated angles
    /// in 0 to 360, so the same near-target checks apply.
    /// </summary>
    public IEnumerator SpinCCW(int resultIndex, int wheelNum)
    {
        float timer = 0;
        float time = 4;
        float targetSpeed = 360;

        transform.eulerAngles = Vector3.zero;

        isSpinning = true;
        float resultAngle = 360 - sliceList[resultIndex].transform.eulerAngles.z;
        Debug.Log("result angle: " + resultAngle);

        while (timer < time)
        {
            float angle = timer * targetSpeed * animationCurves[0].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0, 0, -angle);

            timer += Time.deltaTime;
            yield return null;
        }

        Debug.Log("---finished wheel winding");

        timer = 0;
        time = 1f;

        while (timer < time)
        {
            float angle = (timer) * targetSpeed;
            transform.eulerAngles = new Vector3(0, 0, -angle);

            timer += Time.deltaTime;

            yield return null;
        }

        while (transform.eulerAngles.z > resultAngle + 5 || transform.eulerAngles.z < resultAngle - 5)
        {
            float angle = timer * targetSpeed;
            transform.eulerAngles = new Vector3(0, 0, -angle);

            timer += Time.deltaTime;

            yield return null;
        }

        transform.eulerAngles = new Vector3(0, 0, resultAngle);

        Debug.Log("---finished wheel fake spin");

        float delta = 0;
        timer = 0;

        while (delta < 1f || Vector3.Distance(transform.eulerAngles, new Vector3(0, 0, resultAngle)) > 5f)
        {
            float speedFactor = Math.Max(animationCurves[2].Evaluate(delta), 0.3f);

            delta += (Time.deltaTime / 1f);

            float angle = transform.eulerAngles.z - Time.deltaTime * targetSpeed * speedFactor;

            transform.eulerAngles = new Vector3(0, 0, angle);

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.eulerAngles = new Vector3(0, 0, resultAngle);

        Debug.Log("---stopped spinning");
        isSpinning = false;

        yield return new WaitForSeconds(0.1f);

        Singleton<IMessenger, Messenger>.Default.Publish(new WheelSpinFinishedPayload(wheelNum, moneyWon, winType));
    }

    private IEnumerator playDelayedWheelSoundEnumerator()
    {
        yield return new WaitForSeconds(1.1f);
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.WheelSpinning_loopable);
    }
}

/// <summary>
/// Message published when a wheel stops, carrying the wheel number, the coin value and the win type
/// picked in Init.
/// </summary>
public class WheelSpinFinishedPayload
{
    public WheelSpinFinishedPayload(int wheelNum, long moneyWon, JackpotGameWinOpenPayload.JackpotWinType winType)
    {
        this.wheelNum = wheelNum;
        this.moneyWon = moneyWon;
        this.winType = winType;
    }

    public int wheelNum { get; set; }
    public long moneyWon { get; set; }
    public JackpotGameWinOpenPayload.JackpotWinType winType { get; set; }
}
