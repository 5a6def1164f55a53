/*
 * An Image that rejects every raycast, so pointer events pass through it to what lies beneath,
 * while it still draws the same mesh as a normal Image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CustomMask : Image {
  public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
    return false;
  }

  protected override void OnPopulateMesh(VertexHelper vh) {
    base.OnPopulateMesh(vh);
  }

  /// <summary>
  /// Rebuilds the mesh as a triangle stream with every vertex's alpha set to zero.
  /// </summary>
  private void ApplyTransparency(VertexHelper vh) {
    List<UIVertex> vertices = new List<UIVertex>();
    vh.GetUIVertexStream(vertices);

    for (int i = 0; i < vertices.Count; i++) {
      UIVertex v = vertices[i];
      v.color.a = 0;
      vertices[i] = v;
    }

    vh.Clear();
    vh.AddUIVertexTriangleStream(vertices);
  }

  private void Start() {

  }

  private void Update() {

    }
}
