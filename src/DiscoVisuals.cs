/*
 * Tints the two dancer figures in response to jackpot messages. A pink win keeps the left one
 * white and tints the right one with OverlayColor, and a yellow win does the reverse. A collected
 * jackpot restores both to white. Awake caches each figure's active SpriteRenderers once, so
 * renderers added or activated later are not tinted.
 */
using System.Collections.Generic;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;

public class DiscoVisuals : MonoBehaviour
{
    public Color OverlayColor;
    public Transform LeftGirl;
    public Transform RightGirl;
    
    private List<SpriteRenderer> _leftGirlRenderers = new List<SpriteRenderer>();
    private List<SpriteRenderer> _rightGirlRenderers = new List<SpriteRenderer>();
    
    private void Awake()
    {
        SpriteRenderer[] left = LeftGirl.GetComponentsInChildren<SpriteRenderer>();
        SpriteRenderer[] right = RightGirl.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer leftChild in left)
        {
            _leftGirlRenderers.Add(leftChild);
        }
        
        foreach (SpriteRenderer rightChild in right)
        {
            _rightGirlRenderers.Add(rightChild);
        }

        Messenger.Default.Subscribe<DiscoJackpotWinPayload>(onWin);
        // Listening for the collected message is what undoes the tint set by onWin.
        Messenger.Default.Subscribe<DiscoJackpotCollectedPayload>(onJackpotCollected);
    }

    private void onJackpotCollected(DiscoJackpotCollectedPayload obj)
    {
        changeGirlColor(_leftGirlRenderers, Color.white);
        changeGirlColor(_rightGirlRenderers, Color.white);
    }

    void OnDestroy()
    {
        Messenger.Default.Unsubscribe<DiscoJackpotWinPayload>(onWin);
        Messenger.Default.Unsubscribe<DiscoJackpotCollectedPayload>(onJackpotCollected);
    }
    
    /// <summary>
    /// SpriteRenderer.color multiplies the sprite's texture colour, so white shows the sprite
    /// unchanged.
    /// </summary>
    private void changeGirlColor(List<SpriteRenderer> renderers, Color color)
    {
        foreach (SpriteRenderer renderer in renderers)
        {
            renderer.color = color;
        }
    }

    void onWin(DiscoJackpotWinPayload obj)
    {
        // A Both win matches neither branch and leaves the colours as they are.
        if (obj.Type == DiscoJackpotWinPayload.DiscoJackpotType.Pink)
        {
            changeGirlColor(_leftGirlRenderers, Color.white);
            changeGirlColor(_rightGirlRenderers, OverlayColor);
        }else if (obj.Type == DiscoJackpotWinPayload.DiscoJackpotType.Yellow)
        {
            changeGirlColor(_rightGirlRenderers, Color.white);
            changeGirlColor(_leftGirlRenderers, OverlayColor);

        }
    }
}
