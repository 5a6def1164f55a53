/*
 * Shows and hides a target object and can dim or restore this object's image. When limit is set
 * and PlayerVersion.isRiver is false, the target is hidden at start and on every frame, and OnShow
 * does nothing. With disableUI, OnShow sets the global on-speech flag and OnHide clears it.
 * DirectData reads that flag to hide its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDislpay : MonoBehaviour {
  /// <summary>
  /// This field hides the inherited gameObject property, so the methods below act on the assigned
  /// object, not the one this component sits on.
  /// </summary>
  public GameObject gameObject;
  public bool defaultHide;
  public bool disableUI;

  public bool limit;

  Image image;
  Sprite sprite;
  void Start() {
    image = GetComponent<Image>();
    sprite = image ? image.sprite : null;
    if (limit && !PlayerVersion.isRiver) {
      OnHide();
    }
    if (defaultHide) {
      OnHide();
    }
  }

  private void Update() {
    // With disableUI also set, this clears the on-speech flag on every frame.
    if (limit && !PlayerVersion.isRiver) {
      OnHide();
    }
  }

  public void OnShow() {
    if (limit && !PlayerVersion.isRiver) {
      return;
    }
    if (disableUI) {
      GlobalVariablesManager.SetOnSpeech(true);
    }
    gameObject.SetActive(true);
  }

  public void OnHide() {
    if (disableUI) { 
      GlobalVariablesManager.SetOnSpeech(false);
    }
    gameObject.SetActive(false);
  }

  /// <summary>
  /// 设置图片的透明度
  /// </summary>
  public void OnHalfShow() {
    if (image != null) {
      // 获取原始颜色的 R、G、B 值
      float r = image.color.r;
      float g = image.color.g;
      float b = image.color.b;

      // 将新的透明度值应用于当前颜色
      float newAlpha = 0.5f;

      // 设置新的颜色和透明度
      image.color = new Color(r, g, b, newAlpha);
    }
  }

  /// <summary>
  /// Sets alpha back to fully opaque and keeps the current RGB, undoing OnHalfShow.
  /// </summary>
  public void OnResume() {
    if (image != null) {
      // 获取原始颜色的 R、G、B 值
      float r = image.color.r;
      float g = image.color.g;
      float b = image.color.b;
      // 将新的透明度值应用于当前颜色
      float newAlpha = 1f;
      // 设置新的颜色和透明度
      image.color = new Color(r, g, b, newAlpha);
    }
  }
}
