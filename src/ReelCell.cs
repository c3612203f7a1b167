/*
 * Shows one symbol sprite inside a parent SlotReel. Awake caches the child image, its animator and
 * material, and the parent reel. SetData then applies a ReelCellData, clears the jackpot animation
 * and picks the material, and Stop turns the jackpot animation on for jackpot data.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ReelCellData {
  public int Position;
  public Sprite Image;
  public Vector2 Size;
  public int Ordinal;
  public bool IsJackpot;
}

public class ReelCell : MonoBehaviour {

  // The transform for the reel cell, saved for convenience
  public RectTransform Transform {
    get {
      // Fetched once on first access and reused after that.
      _transform = _transform ?? GetComponent<RectTransform>();
      return _transform;
    }
  }
  private Image _img;
  private RectTransform _imgTransform;
  private RectTransform _transform;
  private SlotReel _reel;
  private Animator _anim;
  private Material _originalMaterial;
  private Material _shinyMaterial;

  public ReelCellData Data {
    get; private set;
  }

  public bool IsVisible {
    get { 
      // Tests only the cell's pivot point, not its whole rectangle, against the reel's rectangle.
      return RectTransformUtility.RectangleContainsScreenPoint(_reel.Transform, Transform.position);
    }
  }

  public bool IsBottom {
    get {
      var p = Transform.position;
      // A cell exactly level with the reel's pivot does not count as bottom.
      return p.y < _reel.Transform.position.y;
    }
  }

  public Image Image {
    get {
      return _img;
    }
  }

  private void Awake() {
    _img = transform.GetComponentInChildren<Image>();
    _imgTransform = _img.GetComponent<RectTransform>();
    _reel = transform.GetComponentInParent<SlotReel>();
    _anim = _img.GetComponent<Animator>();
    _originalMaterial = _img.material;

    _img.preserveAspect = true; // Keep the image from skewing
  }

  public void SetData(ReelCellData data, float height) {
    _img.sprite = data.Image;
    _imgTransform.sizeDelta = data.Size;

    Data = data;
    // Cleared on every new data so a reused cell drops its previous symbol's jackpot animation
    // until Stop sets it again.
    _anim.SetBool("IsJackpot", false);
    // Jackpot cells get the cell's shiny material, made on first use; others go back to the one
    // captured in Awake.
    _img.material = !Data.IsJackpot ? _originalMaterial : _shinyMaterial ?? (_shinyMaterial = new Material(Shader.Find("Sprites/ShinyDefault")));

    // Width follows the symbol while height comes from the caller.
    Transform.sizeDelta = new Vector2(data.Size.x, height);
  }

  public void Stop(ReelCellData data) {
    // Checks the passed data, not the stored Data.
    if (data.IsJackpot)
    {
      _anim.SetBool("IsJackpot", true);
    }
  }
}
