/*
 * Builds a line of text from per-character sprites in Resources/DialogFont, creating one Image
 * child per character and laying them out left to right. DrawLetters runs the full cycle: Clear
 * removes old children and empties the list, loadLetters creates and sizes the images, and
 * displayLetters positions them. Skipping Clear would leave old letters beside the new ones.
 * ExecuteInEditMode lets it run in the editor, where isEditor selects DestroyImmediate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FontComposer : MonoBehaviour
{

	public string Text;
	/// <summary>
	/// Letter rects in text order; displayLetters places each one from its predecessor, so the
	/// order must match the characters.
	/// </summary>
	private List<RectTransform> _letters = new List<RectTransform>();
	public float Margin;
	[Range(0.1f,3)]
	public float SizeDelta = 1f;
    public float SpaceDefaultSize = 75f;

	void Start()
	{
	}

	public void DrawLetters(bool isEditor)
    {
		Clear(isEditor);
		loadLetters();
		displayLetters();
	}

    public void Clear(bool isEditor)
    {
        //the reason that we do this is because while destroying the object, we cant iterate over its ienumerator
        List<Transform> contents = new List<Transform>();
        foreach (Transform embeddedContent in transform)
        {
            contents.Add(embeddedContent);
        }
        foreach (Transform child in contents)
        {
		    if (isEditor == false)
		    {
			    Destroy(child.gameObject);
		    }   
            else
            {
			    // Destroy is not allowed in edit mode, hence DestroyImmediate there.
			    DestroyImmediate(child.gameObject);
            }
        }
        _letters.Clear();
    }

    private void loadLetters()
	{
		// Uppercased so that lowercase input loads the same sprite names.
		var letters = Text.ToUpper();
		foreach (var letter in letters)
		{
			var renderer = new GameObject(string.Format("Letter_{0}", letter));
            renderer.transform.parent = this.transform;//parent should be in local space only
			var image = renderer.AddComponent<Image>();
			image.preserveAspect = true;
			var sprite = Resources.Load<Sprite>(string.Format("DialogFont/{0}", letter));
			image.sprite = sprite;

			var rectTransform = renderer.GetComponent<RectTransform>();
			rectTransform.localScale = Vector3.one;
			if (sprite != null)
			{
				rectTransform.sizeDelta = new Vector2(sprite.texture.width * SizeDelta, sprite.texture.height * SizeDelta);
			}
			else
			{
				// A character with no sprite, such as a space, becomes a transparent square of
				// SpaceDefaultSize times SizeDelta, for example 75 * 1 = 75, so it still takes up
				// width.
				var color = Color.white;
				color.a = 0;
				image.color = color;
                rectTransform.sizeDelta = new Vector2(SpaceDefaultSize * SizeDelta, SpaceDefaultSize * SizeDelta);
			}

            _letters.Add(rectTransform);
        }
    }

	private void displayLetters()
	{
		for (var i=0; i < _letters.Count;i++)
		{
			if (i == 0)
			{
				_letters[i].localPosition = new Vector3(0f,0f);
			}
			else
			{
				var previousLetter = _letters[i-1];

				// Spacing is centre to centre: the second letter after widths 40 and 60 with
				// Margin 5 sits at 0 + 20 + 30 + 5 = 55; y copies the previous letter to keep one
				// row.
				_letters[i].localPosition = new Vector3(previousLetter.localPosition.x + previousLetter.sizeDelta.x/2 + _letters[i].sizeDelta.x/2 + Margin,
                                                        previousLetter.localPosition.y);
			}
		}
	}	
}
