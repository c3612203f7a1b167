/*
 * Starts the background sound after DelayBeforeStart seconds of scaled time, when PlayBgOnStart is
 * set.
 */
using System.Collections;
using Assets.Scripts.Managers;
using UnityEngine;

public class SoundInitiator : MonoBehaviour
{
    public float DelayBeforeStart = 0.5f;
    public bool PlayBgOnStart = true;
    
    private void Start()
    {
        if (PlayBgOnStart)
        {
            StartCoroutine(playBackground());
        }
    }

    IEnumerator playBackground()
    {
        yield return new WaitForSeconds(DelayBeforeStart);
        // Looks up the SoundManager on this object or a parent.
        GetComponentInParent<SoundManager>().PlaySound(SoundManager.SoundType.background);

    }
}
