/*
 * At start, replaces the image's sprite with a new sprite cut from the same texture at the given
 * rectangle, pivoted at its centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class CropImage : MonoBehaviour {
  public Image imageToCrop;
  public int width = 100;
  public int height = 720;
  public int x;
  public int y;
  void Start() {
    if (imageToCrop != null) {
      Sprite sprite = imageToCrop.sprite;
      if (sprite != null) {
        Texture2D texture = sprite.texture;
        // The rectangle is in texture pixels from the texture's origin, not relative to the old
        // sprite's rectangle.
        Rect newRect = new Rect(x, y, width, height);
        imageToCrop.sprite = Sprite.Create(texture, newRect, new Vector2(0.5f, 0.5f));
      } else {
        Debug.LogError("Image 控件没有 Sprite");
      }
    } else {
      Debug.LogError("Image 控件未设置");
    }
  }
}
