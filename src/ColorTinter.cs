/*
 * Each frame sets the sibling Image color to a blend of TintFrom and TintTo at Progress, which
 * runs from 0 to 1. SetColor replaces TintTo's RGB but keeps its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorTinter : MonoBehaviour
{
    [Range(0f,1f)]
    public float Progress;

    public Color TintFrom;
    public Color TintTo;

    private Image _image;

    public void SetColor(Color color)
    {
        color.a = TintTo.a;
        TintTo = color;
    }

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    private void Update()
    {
        Color c = Color.Lerp(TintFrom, TintTo, Progress);
        _image.color = c;
    }
}
