/*
 * Spawns coin particle effects under this object and destroys each one after its particles finish.
 * One effect is a rain that plays in place; the other is a burst that travels from a given
 * transform to the money bar.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class EffectsManager : MonoBehaviour
    {
        public GameObject CoinsRainEffect;
        public GameObject CoinsToBarEffect;
        public GameObject MoneyBar;
        public EffectsManager() { }

        public void ShowCoinsRain()
        {
            GameObject currentEffect = Instantiate(CoinsRainEffect);
            currentEffect.SetActive(true);
            currentEffect.transform.SetParent(this.transform, false);
            StartCoroutine(DisableWhenFinished(currentEffect));
        }

        public void ShowCoinsToBar(Transform source)
        {
            Vector3 sourcePos = source.position;
            // Both ends are flattened to z 0, so the flight stays in one plane.
            sourcePos.z = 0;
            Vector3 targetPos = MoneyBar.transform.position;
            targetPos.z = 0;
            GameObject currentEffect = Instantiate(CoinsToBarEffect, sourcePos, Quaternion.identity);
            currentEffect.SetActive(true);
            currentEffect.transform.SetParent(this.transform, false);
            // Example: with the 0.7 second flight, after 0.35 seconds the effect sits halfway
            // between the source and the bar.
            StartCoroutine(MoveParticles(currentEffect, sourcePos, targetPos, 0.7f));
        }


        private IEnumerator DisableWhenFinished(GameObject currentEffect)
        {
            ParticleSystem currentParticles = currentEffect.GetComponent<ParticleSystem>();

            // Checks once per frame and destroys the instance only after the particle system stops
            // playing.
            while (currentParticles.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            Destroy(currentEffect);

            yield return null;
        }

        private IEnumerator MoveParticles(GameObject currentEffect, Vector3 sourcePos, Vector3 targetPos, float time)
        {
            float elapsedTime = 0.0f;
            while (elapsedTime < time)
            {
                currentEffect.transform.position = Vector3.Lerp(sourcePos, targetPos, (elapsedTime / time));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            ParticleSystem currentParticles = currentEffect.GetComponent<ParticleSystem>();
            // Stopping emission lets the particles already alive finish before the object is
            // destroyed.
            currentParticles.Stop();
            while (currentParticles.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            Destroy(currentEffect);
        }
    }
}
