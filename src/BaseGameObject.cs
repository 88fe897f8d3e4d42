using UnityEngine;

/// <summary>
/// MonoBehaviour with a cached transform and a shortcut to the object pool.
/// </summary>
public class BaseGameObject : MonoBehaviour
{
    private Transform _cachedTransform;

    /// <summary>
    /// Filled on first use, so it is valid before Awake runs too.
    /// </summary>
    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    /// <summary>
    /// Takes a pooled copy of prefab, keyed by name, placed at position.
    /// </summary>
    public GameObject GetCachedObject(string name, GameObject prefab, Vector3 position)
    {
        return ObjectsCache.SharedObjectsCache.GetGameObject(prefab, position, name);
    }
}
