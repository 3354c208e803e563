/*
 * Keeps one persistent controller alive across the runner scene and owns a lazily created parent
 * object for spawned instances. A second copy destroys itself in Awake. When a scene other than
 * DistanceManager.RunnerScene loads, it destroys both the parent and itself and clears the static
 * reference, so the next lookup starts again with a scene search.
 */
using UnityEngine;

public class PersistentController : MonoBehaviour
{
    private static PersistentController _instance = null;

    private GameObject instanceGO;
    /// <summary>
    /// True from Awake until Start or the first OnLevelWasLoaded, so a load message arriving before
    /// Start is skipped once.
    /// </summary>
    private bool executedAwake = false;

    private void Awake()
    {
        executedAwake = true;
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // Destroyed at once so only the first registered object keeps the static reference.
            DestroyImmediate(gameObject);
        }
    }

    private void Start()
    {
        executedAwake = false;
    }

    private void OnDestroy()
    {
        // A duplicate destroying itself in Awake leaves the surviving instance and its parent alone.
        if (_instance == this)
        {
            DestroyInstanceGameObject();
            _instance = null;
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        if (executedAwake)
        {
            executedAwake = false;
            return;
        }

        // Any scene other than the runner scene ends this object's life together with the
        // spawned-object parent.
        if (Application.loadedLevelName != DistanceManager.RunnerScene)
        {
            DestroyInstanceGameObject();
            DestroyImmediate(gameObject);
            _instance = null;
        }
    }

    /// <summary>
    /// Instance用オブジェクトの親を返す
    /// </summary>
    public static GameObject GetInstanceParent()
    {
        // Falls back to a scene search, so a PersistentController must exist before this is
        // called.
        if (_instance == null)
        {
            _instance = PersistentController.GetInstance;
        }

        if (_instance.instanceGO == null)
        {
            // Created on first request and reused until DestroyInstanceGameObject clears it.
            _instance.instanceGO = new GameObject("MainInstanceParent");
        }

        return _instance.instanceGO;
    }

    /// <summary>
    /// Instance用オブジェクト削除
    /// </summary>
    public static void DestroyInstanceGameObject()
    {
        if (_instance != null && _instance.instanceGO != null)
        {
            DestroyImmediate(_instance.instanceGO);
            // Clearing the field makes the next GetInstanceParent call build a fresh parent.
            _instance.instanceGO = null;
        }
    }

    public static PersistentController GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PersistentController)) as PersistentController;
            }

            return _instance;
        }
    }
}
