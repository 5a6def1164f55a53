/*
 * On each Space press, tears the cloth at the origin of its renderer's transform with tearRadius;
 * Tear needs the cloth's Start to have run first.
 */
using UnityEngine;

public class TearController : MonoBehaviour {
    public TearCloth tearCloth; // 裙子的开裂组件
    public float tearRadius = 0.5f; // 开裂半径

    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) // 检测空格键是否被按下
        {
            Vector3 tearPosition = GetTearPosition(); // 获取开裂位置

            // 进行开裂
            tearCloth.Tear(tearPosition, tearRadius);
        }
    }

    Vector3 GetTearPosition() {
        return tearCloth.skinnedMeshRenderer.transform.position;
    }
}
