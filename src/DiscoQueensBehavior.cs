using System;
using System.Collections;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using Core = BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// The class is responsible for handling the show-animation of the yellow and pink jackpot lights
/// </summary>
public class DiscoQueensBehavior : MonoBehaviour
{
    public GameObject YellowlightsHolder;
    public GameObject PinklightsHolder;
    public Sprite[] Images;
    public TextAnimatorComp PinkJackpoText;
    public TextAnimatorComp YellowJackpoText;
    public MoveFromTo MotionJackpotYellow;
    public MoveFromTo MotionJackpotPink;
    private Image[] Yellowlights;
    private Image[] Pinklights;
    private int _pinkLights;
    private int _yellowLights;
    private bool _isFirstTime = true;
    private SoundManager _sound;

    private int yellowLightsShowing = -1;
    private int pinkLightsShowing  = -1;

    /// <summary>
    /// Subscribing in Awake and unsubscribing in OnDestroy keeps the messenger from calling into a
    /// destroyed object.
    /// </summary>
    private void Awake()
    {
        _sound = FindObjectOfType<SoundManager>();

        Yellowlights = YellowlightsHolder.GetComponentsInChildren<Image>();       
        Pinklights = PinklightsHolder.GetComponentsInChildren<Image>();				

        Core.Singleton<IMessenger, Messenger>.Default.Subscribe<MachineJackpotsDataUpdatePayload>(SetDiscoJackpots);        
    }

    public void Start()
	{
		
	}

    private void OnDestroy()
    {
        Core.Singleton<IMessenger, Messenger>.Default.Unsubscribe<MachineJackpotsDataUpdatePayload>(SetDiscoJackpots);
    }

    /// <summary>
    /// This method will be called once we receive the jackpot data from server response
    /// and it sets the jackpot bars
    /// </summary>
    /// <param name="payload"></param>
    private void SetDiscoJackpots(MachineJackpotsDataUpdatePayload payload)
    {
        // Every update first turns all lights off, then the coroutines light the current counts
        // again.
        Debug.Log("### Updating jackpots data for queens");
        foreach (var light in Yellowlights)
        {
            light.sprite = Images[2];
        }
        foreach (var light in Pinklights)
        {
            light.sprite = Images[0];
        }

        var isShowAllMiniJackpotLights = false;
        var isShowAllMegaJackpotLights = false;
        var isMegaJackpotHit = false;
        var isMiniJackpotHit = false;
		var isShowLightsAnimation = false;

        if (payload.jackpotCells != null)
        {
            // The fly-in starts from the last jackpot cell, and only then do the lights animate
            // step by step.
            MotionJackpotYellow.MoveTo(payload.jackpotCells[payload.jackpotCells.Count - 1].position, YellowlightsHolder.transform.position);
            MotionJackpotPink.MoveTo(payload.jackpotCells[payload.jackpotCells.Count - 1].position, PinklightsHolder.transform.position);
			isShowLightsAnimation = true;
        }

        foreach (MachineJackpotDataJson jackpot in payload.machineJackpotData)
        {
            // Progress becomes a count of 0 to 10 lights, cut down to a whole number: 7 of 20
            // collected gives 3.5, so 3 lights.
            var jackpotLights    = (int) ((jackpot.JackpotCurrentCount)/(float) jackpot.JackpotRequiredcollectables*10);

            switch (jackpot.JackpotName)
            {
                
                case "Mini":
                    isShowAllMiniJackpotLights = jackpot.IsJackpotReleased;
                    // A hit means more lights than the last update, not a released jackpot.
                    isMiniJackpotHit           = jackpotLights > _yellowLights;
                    _yellowLights              = jackpotLights;
                    YellowJackpoText.AnimateTo(Mathf.Ceil(jackpot.JackpotCurrentReward), 2f);
                    StartCoroutine(showYellowJackpotLights(jackpotLights, isShowLightsAnimation));
                    break;
                case "Mega":
                    isShowAllMegaJackpotLights = jackpot.IsJackpotReleased;
                    isMegaJackpotHit           = jackpotLights > _pinkLights;
                    _pinkLights                = jackpotLights;
                    PinkJackpoText.AnimateTo(Mathf.Ceil(jackpot.JackpotCurrentReward), 2f);
                    StartCoroutine(showPinkJackpotLights(jackpotLights, isShowLightsAnimation));
                    break;
            }
        }

        // Each lookup below finds a match because its flag is set only inside that jackpot's case.
        // When both are released, Pink is published before Yellow.
        if (isShowAllMegaJackpotLights && isShowAllMiniJackpotLights)
        {
            var megaJackpot = payload.machineJackpotData.Where(d => d.JackpotName == "Mega").FirstOrDefault();
            Core.Singleton<IMessenger, Messenger>.Default.Publish(new DiscoJackpotWinPayload(DiscoJackpotWinPayload.DiscoJackpotType.Pink, megaJackpot.JackpotCurrentReward));

            var miniJackpot = payload.machineJackpotData.Where(d => d.JackpotName == "Mini").FirstOrDefault();
            Core.Singleton<IMessenger, Messenger>.Default.Publish(new DiscoJackpotWinPayload(DiscoJackpotWinPayload.DiscoJackpotType.Yellow, miniJackpot.JackpotCurrentReward));
        }
        else if (isShowAllMegaJackpotLights &&  !isShowAllMiniJackpotLights)
        {
            var megaJackpot = payload.machineJackpotData.Where(d => d.JackpotName == "Mega").FirstOrDefault();
            Core.Singleton<IMessenger, Messenger>.Default.Publish(new DiscoJackpotWinPayload(DiscoJackpotWinPayload.DiscoJackpotType.Pink, megaJackpot.JackpotCurrentReward));
        }
        else if (isShowAllMiniJackpotLights && !isShowAllMegaJackpotLights)
        {
            var miniJackpot = payload.machineJackpotData.Where(d => d.JackpotName == "Mini").FirstOrDefault();
            Core.Singleton<IMessenger, Messenger>.Default.Publish(new DiscoJackpotWinPayload(DiscoJackpotWinPayload.DiscoJackpotType.Yellow, miniJackpot.JackpotCurrentReward));
        }

        // The first update never plays a sound. After that Mega wins over Mini when both rise, so
        // only one sound plays.
        if (_isFirstTime)
        {
            // at the very start of game, we dont have to play sound when jackpots are set.
            _isFirstTime = false;
        }
		else if(isMegaJackpotHit == true)
        {
			_sound.PlaySound(SoundManager.SoundType.PinkJackpotWin);
		}
        else if(isMiniJackpotHit == true)
        {
			_sound.PlaySound(SoundManager.SoundType.YellowJackpotWin);
        }
    }

    private IEnumerator showYellowJackpotLights(int countLightToShow, bool isShowAnimation)
    {
        //At the begining of the game we will be directly showing the lights instead of animating it.
        //This section is responsible for showing headstart of jackpot lights that player will see when they start the game. 
        bool isShowNewLight = (yellowLightsShowing != countLightToShow);


        // Lit lights run from the end of the array; the light at Length - count - 1 is the next
        // one to fill.
        for (int i = Yellowlights.Length - 1; i >= Yellowlights.Length - countLightToShow; i--)
        {
            Yellowlights[i].sprite = Images[3];
        }
        // The first call, or an update with no jackpot cells, sets the lights at once with no
        // animation.
        if (yellowLightsShowing == -1 || isShowAnimation == false)
        {
            yellowLightsShowing = countLightToShow;
            Yellowlights[Yellowlights.Length - countLightToShow - 1].sprite = Images[3];

            yield break;
        }
        // An unchanged count lights the next light at once instead of leaving it to the animation.
        if (isShowNewLight == false)
        {
            Yellowlights[Yellowlights.Length - countLightToShow - 1].sprite = Images[3];
        }
        //This section is responsible for showing step by step animation of jackpot lights.
        int imageOffset = 2; //image loaded in the array are of 4 types for given animation. They are in pair of two. So offset them to access it.
        yellowLightsShowing = countLightToShow;        
		yield return StartCoroutine(showJackpotLights(Yellowlights, yellowLightsShowing, isShowNewLight, imageOffset));
    }

    /// <summary>
    /// Same flow as the yellow lights, using the pink pair of sprites.
    /// </summary>
    private IEnumerator showPinkJackpotLights(int countLightToShow, bool isShowAnimation)
    {        
        //At the begining of the game we will be directly showing the lights instead of animating it.
        //This section is responsible for showing headstart of jackpot lights that player will see when they start the game. 
        bool isShowNewLight = (pinkLightsShowing != countLightToShow);		
		for (int i = Pinklights.Length - 1; i >= Pinklights.Length - countLightToShow; i--)
        {
            Pinklights[i].sprite = Images[1];
        }
        if (pinkLightsShowing == -1 || isShowAnimation == false)
        {
            pinkLightsShowing = countLightToShow;
			Pinklights[Pinklights.Length - countLightToShow - 1].sprite = Images[1];

            yield break;
        }     
        if (isShowNewLight == false)
        {
            Pinklights[Pinklights.Length - countLightToShow - 1].sprite = Images[1];
        }
        //This section is responsible for showing step by step animation of jackpot lights.
        int imageOffset = 0; //image loaded in the array are of 4 types for given animation. They are in pair of two. So offset them to access it.
        pinkLightsShowing = countLightToShow;
        yield return StartCoroutine(showJackpotLights(Pinklights, pinkLightsShowing, isShowNewLight, imageOffset));
    }

	private IEnumerator showJackpotLights(Image[] lights, int countLightToShow, bool isShowNewight, int imageOffset)
    {
        // The off pass is not awaited, so the on pass starts 0.1s later and trails it by one
        // light, giving a chase. Each pass covers count + 1 lights. For 3 lights: 0.9 + 0.1 + 0.4
        // + 0.1 + 0.6 = 2.1s.
        yield return new WaitForSeconds(0.9f);
        StartCoroutine(turnJackpotLightsOnOff(false, lights, countLightToShow, imageOffset));
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(turnJackpotLightsOnOff(true, lights, countLightToShow, imageOffset));

        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(blinkJackpotLight(lights, countLightToShow, imageOffset, 3));
    }

    private IEnumerator turnJackpotLightsOnOff(bool isTurnOn, Image[] lights, int countLightToShow, int imageOffset)
    {
        // imageOffset picks the colour pair: 0 is pink and 2 is yellow.
        int targetIndex = isTurnOn == false ? 0 : 1;
        //Raise the index base on animation array offset.
        targetIndex += imageOffset;
        for (int i = lights.Length - 1; i >= lights.Length - countLightToShow - 1; i--)
        {
            yield return new WaitForSeconds(0.1f);
            lights[i].sprite = Images[targetIndex];
        }
    }

    private IEnumerator blinkJackpotLight(Image[] lights, int countLightToShow, int imageOffset, int numberOfTimesToBlink)
    {
        int targetIndex = 0;
        targetIndex += imageOffset;
        // Each blink shows off then on for 0.1s each, so the light ends lit. Three blinks take
        // 0.6s.
        for (int i = 0; i < numberOfTimesToBlink; i++)
        {
            lights[lights.Length - countLightToShow - 1].sprite = Images[targetIndex];
            targetIndex = 1;
            targetIndex += imageOffset;
            yield return new WaitForSeconds(0.1f);
            lights[lights.Length - countLightToShow - 1].sprite = Images[targetIndex];
            targetIndex = 0;
            targetIndex += imageOffset;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
