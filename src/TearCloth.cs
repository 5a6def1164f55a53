/*
 * Deforms a private copy of a skinned mesh by pushing its vertices away from a point, so the
 * shared mesh asset stays unchanged. The copy is made in Start and destroyed together with the
 * component.
 */
using UnityEngine;

public class TearCloth : MonoBehaviour
{
    public SkinnedMeshRenderer skinnedMeshRenderer; // 裙子的开裂网格渲染器
    private Mesh originalMesh; // 原始网格
    private Mesh tearMesh; // 开裂后的网格

    void Start() {
        originalMesh = skinnedMeshRenderer.sharedMesh; // 获取裙子的原始网格
        tearMesh = Instantiate(originalMesh); // 复制原始网格用于开裂
        skinnedMeshRenderer.sharedMesh = tearMesh; // 将开裂网格设置为裙子的网格
    }

    void OnDestroy() {
        Destroy(tearMesh);
    }
    public void Tear(Vector3 position, float radius) {
        Vector3[] vertices = tearMesh.vertices; // 获取开裂网格的顶点

        for (int i = 0; i < vertices.Length; i++) {
            Vector3 vertex = skinnedMeshRenderer.transform.TransformPoint(vertices[i]);
            float distance = Vector3.Distance(vertex, position);

            // Vertices inside the radius move outward by 0.1 × (radius − distance). With radius
            // 0.5 and distance 0.1 the push is 0.04, and a vertex exactly at the point has a zero
            // direction and stays where it is.
            if (distance < radius) {
                // 计算开裂效果的力向量
                Vector3 force = (vertex - position).normalized;
                vertices[i] += force * (radius - distance) * 0.1f; // 根据距离和方向应用开裂效果
            }
        }

        tearMesh.vertices = vertices;
        tearMesh.RecalculateNormals(); // 重新计算法线
        tearMesh.RecalculateBounds(); // 重新计算边界
    }
    private void OnDrawGizmos() {
        if (tearMesh == null) return;

        Gizmos.color = Color.red;

        foreach (Vector3 vertex in tearMesh.vertices) {
            // 绘制开裂后的顶点位置
            Gizmos.DrawSphere(skinnedMeshRenderer.transform.TransformPoint(vertex), 0.01f);
        }
    }
}
