using System.Collections.Generic;
using UnityEngine;

/**
 * GameObjectのPool
 */
public class PoolManager
{
    // Pool 1つの配置したいPrefab
    private GameObject Prefab;
    // Pool用オブジェクタ 複数のオブジェクトがPoolに配置
    // GameObject[]では定義された際に特定のサイズとして固定
    public List<GameObject> Pool = new List<GameObject>();

    /// <summary>
    /// Prefabのみでの初期化
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    /// <param name="count">Count.</param>
    public void GeneratePoolFromPrefab(GameObject prefab, int count) 
    {
        Prefab = prefab;
        // Tops up to count only; a pool already that large is left as is.
        while (Pool.Count < count) {
			AddToPoolFromPrefab(Prefab);
		}
    }

    /// <summary>
    /// プールにオブジェクトを追加する
    /// </summary>
    /// <returns>The to pool from prefab.</returns>
    /// <param name="prefab">Prefab.</param>
    public GameObject AddToPoolFromPrefab(GameObject prefab)
    {
        GameObject created =  GameObject.Instantiate(prefab) as GameObject;
        // Inactive objects count as free in Get.
        created.SetActive(false);
        Pool.Add(created);
        return created;
    }


    /// <summary>
    /// ゲームオブジェクトを取得
    /// </summary>
    /// <returns>The get.</returns>
    public GameObject Get()
    {
        GameObject found = null;

        // Returns the first inactive object; callers must activate it themselves, or the same
        // object is handed out again.
        foreach (GameObject pooled in Pool) {
            if (pooled.activeSelf == false) {
                found = pooled;
                break;
            }
        }

        if (found == null) {
            // Grows the pool when all are in use; the prefab must be set first by
            // GeneratePoolFromPrefab.
            found = AddToPoolFromPrefab(Prefab);
        }
        return found;
    }
}
