using System;
using System.Collections;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;

public class CoinShower : MonoBehaviour
{
    public SoundManager.SoundType CoinsSound;
    public ParticleSystem Particles;

    private void Awake()
    {
        // hide the particles
        Particles.gameObject.SetActive(false);

        // and register to the event messenger for show coins event
        Singleton<IMessenger, Messenger>.Default.Subscribe<CoinShowerPayload>(onCoinsEvent);
    }

    /// <summary>
    /// A show message runs the effect unless it is already shown; a hide message stops sound and
    /// particles and hides them.
    /// </summary>
    private void onCoinsEvent(CoinShowerPayload obj)
    {
        // avoid resetting
        if (obj.Show && !Particles.gameObject.activeSelf)
        {
            // attach the sound.
            if (obj.Duration > 1)
            {
                StartCoroutine(showParticles(obj.Duration));
            }
            else if (obj.Duration == 0)
            {
                // Untimed showers play the sound at 0.45 volume.
                GameManager.Instance.Sound.PlaySound(CoinsSound, 0.45f);
                Particles.gameObject.SetActive(true);
                Particles.Play();
            }
        }
        else if (!obj.Show)
        {
            StopAllCoroutines();
            GameManager.Instance.Sound.StopSound(CoinsSound);
            Particles.Stop();
            Particles.gameObject.SetActive(false);
        }
    }

    private IEnumerator showParticles(float duration)
    {
        GameManager.Instance.Sound.PlaySound(CoinsSound);
        Particles.gameObject.SetActive(true);
        Particles.Play();
        // Emission stops one second early so the last coins can fall; the default 7 emits for 6
        // and hides at 7.
        yield return new WaitForSeconds(duration - 1);
        Particles.Stop();
        yield return new WaitForSeconds(1);
        Particles.gameObject.SetActive(false);
    }

    public class CoinShowerPayload
    {
        public CoinShowerPayload(bool show, float duration = 7)
        {
            Show = show;
            Duration = duration;
        }

        public bool Show { get; set; }
        public float Duration { get; set; }
    }
}
