using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Assets.Scripts.MessengerPayloads;

namespace Assets.Scripts
{
/// <summary>
/// Progress bar for asset loading.
/// Value is between 0 and 1 (how much is done).
/// The bar is shown through a mask whose width shrinks as the value grows.
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(CanvasGroup))]
public class MaskLoader : MonoBehaviour
{
    /// <summary>
    /// represent how much of the loading bar need to fill "from 0 way to 1"
    /// </summary>
    [Range(0f, 1f)] public float Value;
    /// <summary>
    /// ui element whose width covers the part of the bar that is not loaded yet
    /// </summary>
    public RectTransform Mask;
    /// <summary>
    /// max size the mask will get "100 percent size"
    /// </summary>
    public float MaskMaxWidth;
    /// <summary>
    /// will print just  string of value amount * 100,
    /// such as 0.35 -> 35 %
    /// </summary>
    public Text  PercentageText;

    public  Text      LoadingText;
    public  List<string> LoadingTextsArray;
    /// <summary>
    /// used to show and hide the view without disabling the object
    /// </summary>
	private CanvasGroup _cg;
    /// <summary>
    /// lerp speed for current bar size and final bar size
    /// </summary>
    public float LerpSpeed = 10f;
    /// <summary>
    /// will be true if an error has occured.
    /// the bar stops updating
    /// </summary>
    bool _isNeedToStop=false;
	// Use this for initialization
	void Awake ()
	{
		 // The view is shown and hidden through the CanvasGroup alpha, so these subscriptions are
		 // made once.
		 _cg = GetComponent<CanvasGroup>();
        BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Subscribe<MessengerPayloads.AssetLoadedPayload>(assetLoaded);
        BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Subscribe<MessengerPayloads.AssetStartedLoading>(show);
        BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Subscribe<MessengerPayloads.AssetDownloadError>(           onError);
        BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Subscribe<AssetBunblesFinishedLoadingPayload>(onFinished);
    }

    /// <summary>
    /// Publishes the same payload again after one second with AfterWaiting true. The flag stops
    /// this handler from triggering itself again.
    /// </summary>
    void onFinished(AssetBunblesFinishedLoadingPayload obj)
    {
        if(!obj.AfterWaiting)
        {
            StartCoroutine(waitingCoroutine());
        }
    }

    private System.Collections.IEnumerator waitingCoroutine()
    {
        yield return new WaitForSeconds(1);
        BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Publish<AssetBunblesFinishedLoadingPayload>(new AssetBunblesFinishedLoadingPayload(true));
    }

    // Update is called once per frame
    void Update () {
	    if(_isNeedToStop == false)
	    {
	        // The mask covers the part not loaded yet. Example: Value 0.35 and MaskMaxWidth 400
	        // give a 260 px target, which the width eases toward.
	        var maskPixel = MaskMaxWidth - (Value * MaskMaxWidth);
	        Mask.sizeDelta = Vector2.Lerp(Mask.sizeDelta,new Vector2(maskPixel,Mask.sizeDelta.y) , LerpSpeed * Time.deltaTime);
	        var percentage = (int)(Value * 100);
            // Range only limits Value in the inspector, so values set from code are capped here.
            percentage     = percentage <= 100 ? percentage : 100;
	        PercentageText.text = string.Format("{0}%",percentage);
	    }
	   
    }

    /// <summary>
    /// Leaves the view hidden until the next AssetStartedLoading.
    /// </summary>
    void OnDisable()
    {
        _cg.alpha = 0;
    }

    void onError(MessengerPayloads.AssetDownloadError obj)
    {
       _isNeedToStop = true;
    }

    void assetLoaded(MessengerPayloads.AssetLoadedPayload obj)
    {
        // Example: asset 7 of 20 gives 0.35.
        Value = (float)obj.CurrentIndex / (float)obj.TotalAssetsCount;
    }

    void show(MessengerPayloads.AssetStartedLoading obj)
    {
        _cg.alpha = 1;
        StartCoroutine(switchTexts());
    }

    /// <summary>
    /// Shows a random text every 5 seconds while visible. Each shown text is removed from the list,
    /// so none repeats and the loop ends once the list is empty.
    /// </summary>
    IEnumerator switchTexts()
    {
        while(_cg.alpha == 1f)
        {
           
            if(LoadingTextsArray.Count == 0)
                break;
            
            var rnd = new System.Random();

            var txt = LoadingTextsArray[rnd.Next(0,LoadingTextsArray.Count)];
            LoadingText.text = txt;
            LoadingTextsArray.Remove(txt);
            yield return new WaitForSeconds(5);
        }
    }
}
}
