/*
 * Coroutines that download an image with WWW and, on success, set a sprite spanning the whole
 * texture on the given Image. The two-argument form uses the Image's current pivot and waits for
 * the three-argument form to finish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageDownloader : MonoBehaviour
{
    public IEnumerator DownloadImageEnumerator(string url, Image image)
    {
        // The nested call runs through this component's StartCoroutine, so the caller must also
        // start this method as a coroutine.
        yield return StartCoroutine(DownloadImageEnumerator(url, image, image.rectTransform.pivot));
    }

    public IEnumerator DownloadImageEnumerator(string url, Image image, Vector2 pivot)
    {
        WWW www = new WWW(url);
        yield return www;
        var downloadedtexture = www.texture;
        // On an error or a missing texture, the Image keeps its sprite; the WWW is disposed either
        // way.
        if (string.IsNullOrEmpty(www.error) && downloadedtexture != null)
        {
            Rect rec = new Rect(0, 0, downloadedtexture.width, downloadedtexture.height);
            image.sprite = Sprite.Create(downloadedtexture, rec, pivot);
        }
        www.Dispose();
    }
}
