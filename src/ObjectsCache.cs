/*
 * Pools GameObjects by name. Instances are created inactive under the cache's own object.
 * GetGameObject hands one out by detaching and activating it, and DisableObject takes it back by
 * re-parenting and deactivating it. All entries sit in one list of name and CachedObject pairs, so
 * a name can have many instances and every lookup is a linear scan. The shared instance is set in
 * Awake or created on first access, Start pre-creates the Precached templates, and FixedUpdate
 * counts down delayed disables and runs their callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CachedObject
{
    public GameObject GameObject { get; set; }

    /// <summary>
    /// Unity objects that have been destroyed compare equal to null, so a destroyed pooled object
    /// reports false here. FixedUpdate then skips its pending timeout, as it does for any inactive
    /// object.
    /// </summary>
    public bool IsActive
    {
        get
        {
            if (GameObject == null)
                return false;

            return GameObject.activeSelf;
        }
    }

    public bool IsDisableTimeouted { get; set; }

    public float DisableTimeout { get; set; }

    public float StartTimeout { get; set; }

    public float Timeout { get; set; }

    public Action OnDisable { get; set; }
}


public static class GameObjectExtensions
{

    /// <summary>
    /// Only the object and its direct children are switched. Deeper descendants keep their own
    /// activeSelf.
    /// </summary>
    public static void SetActiveRecursively(this GameObject gameObject, bool val)
    {
        gameObject.SetActive(val);

        for (var i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(val);
        }
    }
}

public class ObjectsCache : MonoBehaviour
{
    [Serializable]
    public class PrecachedObjects
    {
        [SerializeField]
        public GameObject Object;
        [SerializeField]
        public int Count;
    }

    private static ObjectsCache _sharedObjectsCache;

    /// <summary>
    /// If no ObjectsCache has run Awake yet, this creates a GameObject named "ObjectsCache" and
    /// adds the component to it. AddComponent runs Awake on an active object, and Awake assigns the
    /// same instance.
    /// </summary>
    public static ObjectsCache SharedObjectsCache
    {
        get
        {
            if (_sharedObjectsCache == null)
                _sharedObjectsCache =
                    new GameObject { name = typeof(ObjectsCache).Name }.AddComponent<ObjectsCache>();
            return _sharedObjectsCache;
        }
    }

    /// <summary>
    /// A list of pairs is used rather than a dictionary so that one name can map to many pooled
    /// instances.
    /// </summary>
    public List<KeyValuePair<string, CachedObject>> Objects = new List<KeyValuePair<string, CachedObject>>();

    public PrecachedObjects[] Precached;

    void Awake()
    {
        // Each Awake overwrites the shared reference, so the most recently awakened cache becomes
        // the shared one.
        _sharedObjectsCache = this;
    }

    // Use this for initialization
    void Start()
    {
        if (Precached != null)
        {
            foreach (var obj in Precached)
            {
                InitObjects(obj.Object, obj.Object.name, obj.Count);
            }
        }
    }

    /// <summary>
    /// Each copy is deactivated and parented under the cache, so it waits in the pool. The name
    /// argument replaces the "(Clone)" name that Instantiate gives, and that name is the pool key.
    /// A count of 0 creates nothing and returns an empty array.
    /// </summary>
    public GameObject[] InitObjects(GameObject obj, string name, int count)
    {
        GameObject[] objects = new GameObject[count];

        for (int i = 0; i < count; i++)
        {
            var gameObj = Instantiate(obj) as GameObject;
            gameObj.SetActive(false);
            gameObj.name = name;
            gameObj.transform.parent = transform;
            Objects.Add(new KeyValuePair<string, CachedObject>(
                            name,
                            new CachedObject { GameObject = gameObj, IsDisableTimeouted = false }));
            objects[i] = gameObj;
        }

        return objects;
    }

    public GameObject[] InitObjects(string name, int count)
    {
        // The template is an empty GameObject, so its clones have no components. Destroy is
        // deferred, so the template stays in the scene until the end of the frame.
        var template = new GameObject(name);
        var objects = InitObjects(template, name, count);
        Destroy(template);
        return objects;
    }

    /// <summary>
    /// Makes sure at least count inactive instances exist under this name by creating only the
    /// shortfall. For example, with count 1 and no free instance it creates one, and with two free
    /// instances it creates none.
    /// </summary>
    public void CheckObjects(GameObject obj, string name, int count)
    {
        var sumDeactive = 0;
        foreach (KeyValuePair<string, CachedObject> item in Objects)
        {
            if (item.Value != null && item.Value.GameObject != null)
            {
                if (item.Key == name && !item.Value.GameObject.activeSelf)
                    sumDeactive++;
            }
        }

        if (count - sumDeactive > 0)
            InitObjects(obj, name, count - sumDeactive);
    }

    public void CheckObjects(string name, int count)
    {
        var sumDeactive = 0;
        foreach (KeyValuePair<string, CachedObject> item in Objects)
        {
            if (item.Value != null && item.Value.GameObject != null)
            {
                if (item.Key == name && !item.Value.GameObject.activeSelf)
                    sumDeactive++;
            }
        }

        if (count - sumDeactive > 0)
            InitObjects(name, count - sumDeactive);
    }

    /// <summary>
    /// Because CheckObjects(name, 1) runs first, the scan can find an inactive instance. It takes
    /// the first one in list order, sets its parent to null so it sits at the scene root, and then
    /// activates it.
    /// </summary>
    public GameObject GetGameObject(string name)
    {
        CheckObjects(name, 1);

        foreach (KeyValuePair<string, CachedObject> item in Objects)
        {
            if (item.Key == name && item.Value.GameObject != null && !item.Value.GameObject.activeSelf)
            {
                item.Value.GameObject.transform.parent = null;
                item.Value.GameObject.SetActive(true);
                return item.Value.GameObject;
            }
        }

        return null;
    }

    public GameObject GetGameObject(GameObject obj, string name)
    {
        CheckObjects(obj, name, 1);

        foreach (KeyValuePair<string, CachedObject> item in Objects)
        {
            if (item.Key == name && item.Value.GameObject != null && !item.Value.GameObject.activeSelf)
            {
                item.Value.GameObject.transform.parent = null;
                item.Value.GameObject.SetActive(true);
                return item.Value.GameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// This overload uses obj.name as the pool key, so a template's instances are found only while
    /// that name stays the same. The position is set after the object has been activated.
    /// </summary>
    public GameObject GetGameObject(GameObject obj, Vector3 position)
    {
        var gameObject = GetGameObject(obj, obj.name);
        gameObject.transform.position = position;
        return gameObject;
    }

    public GameObject GetGameObject(GameObject obj, Vector3 position, string name)
    {
        var gameObject = GetGameObject(obj, name);
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// Takes the object back at once by parenting it under the cache and deactivating it, which
    /// makes it available to the next GetGameObject with its name. The object is not added to
    /// Objects, so one that was never pooled is simply hidden.
    /// </summary>
    public void DisableObject(GameObject obj)
    {
        obj.transform.parent = transform;
        obj.SetActive(false);
    }

    /// <summary>
    /// Finds the pool entry by object reference. An object that is not in Objects is disabled at
    /// once and Callback is not called. Otherwise this arms a countdown, and calling it again for
    /// the same object replaces both the time and the callback.
    /// </summary>
    public void DisableObject(GameObject obj, float time, Action Callback = null)
    {
        var tempObj =
            Objects.FirstOrDefault(
                                   (ob) => { return ob.Value.GameObject == obj; }).Value;

        if (tempObj == null)
        {
            obj.transform.parent = transform;
            Debug.Log("Obj");
            obj.SetActive(false);
            return;
        }

        tempObj.IsDisableTimeouted = true;
        tempObj.DisableTimeout = time;
        tempObj.OnDisable = Callback;
    }

    /// <summary>
    /// Each step subtracts fixedDeltaTime, and the object expires only when the value drops below
    /// zero. For example, 1.0 seconds with a 0.02 step expires after about 51 steps. The flag is
    /// cleared and the callback runs before DisableObject, so the callback still sees the object as
    /// active and parented where it was.
    /// </summary>
    void FixedUpdate()
    {
        for (int i = 0; i < Objects.Count; i++)
        {
            var temp = Objects.ElementAt(i);
            if (temp.Value.IsActive)
            {
                if (temp.Value.IsDisableTimeouted)
                {
                    temp.Value.DisableTimeout -= Time.fixedDeltaTime;
                    if (temp.Value.DisableTimeout < 0)
                    {
                        temp.Value.IsDisableTimeouted = false;
                        if (temp.Value.OnDisable != null)
                            temp.Value.OnDisable();
                        DisableObject(temp.Value.GameObject);
                    }
                }
            }
        }
    }
}
