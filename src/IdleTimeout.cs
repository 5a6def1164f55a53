/*
 * While enabled, a coroutine checks input once per frame. After 5 seconds with no key, touch or
 * mouse movement it deactivates objectsToHide, and any later input reactivates them. OnEnable and
 * OnDisable start and stop the coroutine and keep its reference, so only one runs at a time.
 * idleTime and isIdle are not reset on disable, so counting resumes where it stopped.
 */
using UnityEngine;
using System.Collections;

public class IdleTimeout : MonoBehaviour {
public GameObject[] objectsToHide;

private float idleTime = 0f; // 空闲时间
private const float TIMEOUT = 5f; // 超时时间
private bool isIdle = false; // 是否处于空闲状态
private Coroutine idleCheckCoroutine; // 存储协程的引用

private void OnEnable()
{
    if (idleCheckCoroutine == null)
    {
        idleCheckCoroutine = StartCoroutine(CheckForIdle()); // 启动协程
    }
}

private void OnDisable()
{
    if (idleCheckCoroutine != null)
    {
        StopCoroutine(idleCheckCoroutine); // 停止协程
        idleCheckCoroutine = null; // 清空协程的引用
    }
}

private IEnumerator CheckForIdle()
{
    while (true)
    {
        // 检测所有输入
        if (Input.anyKey || Input.touchCount > 0 || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            idleTime = 0f; // 重置空闲时间
            isIdle = false;
            ShowObjects(); // 显示对象
        }
        else
        {
            idleTime += Time.deltaTime; // 增加空闲时间

            // The isIdle check hides the objects once per idle period. At 60 fps, about 300 frames
            // without input hide them; after that idleTime keeps growing but SetActive is not
            // called again.
            if (idleTime >= TIMEOUT && !isIdle)
            {
                isIdle = true;
                HideObjects(); // 隐藏对象
            }
        }
        
        yield return null; // 等待下一帧
    }
}

private void HideObjects()
{
    foreach (GameObject obj in objectsToHide)
    {
        if (obj != null)
        {
            obj.SetActive(false); // 隐藏对象
        }
    }
}

private void ShowObjects()
{
    foreach (GameObject obj in objectsToHide)
    {
        if (obj != null)
        {
            obj.SetActive(true); // 显示对象
        }
    }
}

/// <summary>
/// Deactivates an object when idle or when its parent is inactive in the hierarchy; objects without
/// a parent are left alone.
/// </summary>
private void UpdateObjectVisibility()
{
    foreach (GameObject obj in objectsToHide)
    {
        if (obj != null && obj.transform.parent != null)
        {
            bool parentActive = obj.transform.parent.gameObject.activeInHierarchy;
            bool shouldBeActive = !isIdle && parentActive;

            obj.SetActive(shouldBeActive); // 根据状态设置对象的可见性
        }
    }
}


}
