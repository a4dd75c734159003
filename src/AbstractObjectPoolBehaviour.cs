/*
 * A generic pool that hands out components of type T. It creates them from a prefab until it has
 * made maxItems, and after that it reuses returned ones. While autoReclaimObjects is on, objects
 * that are handed out are tracked in released. A returned object goes back into items if there is
 * room; otherwise it is destroyed. The non-generic IObjectPool members forward to the typed ones,
 * so a poolable can return itself through its Owner without knowing T.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class AbstractObjectPoolBehaviour<T> : MonoBehaviour, IObjectPool where T : AbstractPoolableBehaviour
{
    public T poolObjectPrefab;
    /// <summary>
    /// Number of objects this pool has instantiated; it is only ever increased here.
    /// </summary>
    private int count = 0;

    public int maxItems = 10;

    private List<T> items = new List<T>();
    private List<T> released = new List<T>();

    public bool autoReclaimObjects = true;

    public virtual void ReturnPoolObject(T item) 
    {
        if(items.Count < maxItems)
        {
            item.Disable();
            released.Remove(item);
            items.Add(item);
        }
        else
        {
            item.Disable();
            Destroy(item.gameObject);
        }
    }

    public virtual T GetPoolObject() 
    {
        T poolObject = null;

        // Returned objects are reused only once the cap is reached; below it, a fresh instance is
        // made even if items holds some. Example: maxItems 10, count 4, two items waiting → a new
        // instance.
        if (items.Count != 0 && count >= maxItems)
        {
            poolObject = items[0];
            items.RemoveAt(0);

            if (autoReclaimObjects)
            {
                released.Add(poolObject);
            }
        }
        else if (count < maxItems)
        {
            if (poolObjectPrefab != null)
            {
                GameObject obj = Instantiate(poolObjectPrefab.gameObject);
                T objComponent = obj.GetComponent<T>();

                if (objComponent != null)
                {
                    poolObject = objComponent;
                    poolObject.Owner = this;

                    count += 1;

                    if (autoReclaimObjects)
                    {
                        released.Add(poolObject);
                    }
                }
            }
        }
        else if (autoReclaimObjects)
        {
            // The cap is reached and nothing has been returned, so the oldest handed-out object is
            // disabled and handed out again. It moves to the back of released, so the next steal
            // takes the one after it.
            if (released.Count > 0)
            {
                poolObject = released[0];
                poolObject.Disable();
                released.RemoveAt(0);
                released.Add(poolObject);
            }
        }

        return poolObject;
    }

    public void ReturnPoolObject(IPoolable obj)
    {
        T poolObj = obj as T;
        if(poolObj != null)
        {
            ReturnPoolObject(poolObj);
        }
    }

    IPoolable IObjectPool.GetPoolObject()
    {
        return GetPoolObject();
    }
}
