using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades every Image under this object in or out together.
/// </summary>
public class ImagesFader : MonoBehaviour
{
    public enum FadeTypes
    {
        FadeIn,
        FadeOut
    }

    /// <summary>
    /// Moves the alpha of all child images from its current value to 1 (FadeIn) or 0 (FadeOut)
    /// over the given seconds.
    /// </summary>
    public IEnumerator Fade(FadeTypes type, int seconds)
    {
        var images = GetComponentsInChildren<Image>();
        var target = type == FadeTypes.FadeIn ? 1f : 0f;
        var starts = new float[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            starts[i] = images[i].color.a;
        }

        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            SetAlpha(images, starts, target, time / seconds);
            yield return null;
        }
        SetAlpha(images, starts, target, 1f);
    }

    private static void SetAlpha(Image[] images, float[] starts, float target, float progress)
    {
        for (int i = 0; i < images.Length; i++)
        {
            var color = images[i].color;
            color.a = Mathf.Lerp(starts[i], target, progress);
            images[i].color = color;
        }
    }
}
