/*
 * Spawns a batch of copies of a prefab under this object and destroys each copy after a fixed
 * delay. Unity's global random state is reseeded with the same seed on every enable and on Start,
 * so any later Random use starts from the same sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LiquidEmitter : MonoBehaviour {
    public GameObject liquidPrefab; // 对象预制体变量
    public int numberOfInstances = 10; // 实例数量变量
    public int seed = 11223344; // 随机种子变量
    public float destroyAfterSeconds = 5f; // 摧毁子对象的时间（秒）

    private void Start() {
        Random.InitState(seed); // 设置随机种子
    }
    private void OnEnable()
    {
        Random.InitState(seed); // 设置随机种子
    }

    public void OnPlay() {
        if (numberOfInstances <= 0) {
            Debug.LogError("Number of instances must be greater than 0");
            return;
        }

        for (int i = 0; i < numberOfInstances; i++) {
            // 实例化预制体，设置位置为对象预制体的位置，设置旋转为对象预制体的旋转，父级为当前对象
            GameObject spawnedObject = Instantiate(liquidPrefab, liquidPrefab.transform.position, liquidPrefab.transform.rotation, transform);
            // Activation is forced, so the prefab can be kept inactive as a template.
            spawnedObject.SetActive(true);
            StartCoroutine(DestroyAfterTime(spawnedObject, destroyAfterSeconds)); // 启动协程来摧毁子对象
        }
    }

    IEnumerator DestroyAfterTime(GameObject obj, float waitTime) {
        yield return new WaitForSeconds(waitTime); // 等待指定的时间

        Destroy(obj); // 摧毁子对象
    }
}
