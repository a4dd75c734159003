/*
 * A spawner asset that is both a score-based schedule and a pool for one prefab. For the current
 * score it looks up a timing in its timings list, which is sorted whenever Unity serializes or
 * deserializes the asset. ShouldSpawn fires when a counter is a multiple of that timing's rate.
 * Spawners compare and match by their first timing. The pool creates instances up to maxItems,
 * tracks handed-out ones in released and keeps returned ones for reuse; ClearSpawns destroys
 * everything and resets the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectSpawner : ScriptableObject, ISerializationCallbackReceiver, IComparable<ObjectSpawner>, IEquatable<ObjectSpawner>, IObjectPool
{
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private ObjectSpawnerTimingsList timings;

    /// <summary>
    /// Live instances created by this pool; it drops when a surplus object is destroyed and is
    /// reset by ClearSpawns.
    /// </summary>
    private int count = 0;

    public int maxItems = 10;
    private List<AbstractPoolableBehaviour> items = new List<AbstractPoolableBehaviour>();
    private List<AbstractPoolableBehaviour> released = new List<AbstractPoolableBehaviour>();

    public ObjectSpawnerTimingsList Timings
    {
        get
        {
            return timings;
        }

        set
        {
            timings = value;
        }
    }

    public void OnEnable()
    {
        // An asset created without a timings list gets an empty one, so later calls do not meet a
        // null list.
        if(timings == null)
        {
            timings = ScriptableObject.CreateInstance<ObjectSpawnerTimingsList>();
        }
    }

    public bool ShouldSpawn(int score, int msCount)
    {
        ObjectSpawnerTiming timing = timings.GetNearestTiming(score);
        // With a SpawnRate of 5, msCount values of 0, 5 and 10 spawn and 3 does not. No timing for
        // the score means no spawn.
        return (timing != null && msCount % timing.SpawnRate == 0);
    }

    public ObjectSpawnerTiming CurrentTiming(int score)
    {
        return timings.GetNearestTiming(score);
    }

    public int GetOrder()
    {
        if(timings == null || timings.Count == 0)
        {
            return -1;
        }
        else
        {
            return timings[0].Score;
        }
    }

    public int CompareTo(ObjectSpawner other)
    {
        // Ordering: a null list on this side gives -1, an empty list sorts before a list with
        // entries, two empty lists tie, and otherwise the first timings decide.
        if(timings == null)
        {
            return -1;
        }

        if (other == null || other.timings == null)
        {
            return 1;
        }

        if(timings.Count != 0 && other.timings.Count == 0)
        {
            return 1;
        }
        if(timings.Count == 0 && other.timings.Count != 0)
        {
            return -1;
        }
        if(timings.Count == 0 && other.timings.Count == 0)
        {
            return 0;
        }

        return timings[0].CompareTo(other.timings[0]);
    }

    public bool Equals(ObjectSpawner other)
    {
        // Equality looks only at the first timings, and two empty lists count as equal.
        bool isEqual = true;

        if(other == null)
        {
            isEqual = false;
        }
        else if(timings.Count == 0 && other.timings.Count == 0)
        {
            isEqual = true;
        }
        else if(timings.Count != 0 && other.timings.Count == 0 || timings.Count == 0 && other.timings.Count != 0)
        {
            isEqual = false;
        }
        else
        {
            isEqual = (timings[0] == other.timings[0]);
        }

        return isEqual;
    }

    public void OnAfterDeserialize()
    {
        if (timings != null)
        {
            // Sorting on load and on save keeps the first timing, which GetOrder, CompareTo and
            // Equals read, at index 0.
            timings.Sort();
        }
    }

    public void OnBeforeSerialize()
    {
        timings.Sort();
    }

    public void ReturnPoolObject(GameObject go)
    {
        // An object without an AbstractPoolableBehaviour passes null, which the overload below
        // ignores.
        ReturnPoolObject(go.GetComponent<AbstractPoolableBehaviour>());
    }

    public void ReturnPoolObject(IPoolable obj)
    {
        if(obj is AbstractPoolableBehaviour)
        {
            AbstractPoolableBehaviour poolObj = (AbstractPoolableBehaviour)obj;
            // Up to maxItems returned objects are kept disabled for reuse. Any beyond that are
            // destroyed and count drops, so a new one can be made later.
            if (items.Count < maxItems)
            {
                poolObj.Disable();

                released.Remove(poolObj);
                items.Add(poolObj);
            }
            else
            {
                poolObj.Disable();
                count--;
                Destroy(poolObj.gameObject);
            }
        }
    }

    internal void ClearSpawns()
    {
        // Pooled items were disabled when they were returned, so only the handed-out ones are
        // disabled before being destroyed.
        foreach(var poolObj in items)
        {
            Destroy(poolObj.gameObject);
        }

        foreach(var poolObj in released)
        {
            poolObj.Disable();
            Destroy(poolObj.gameObject);
        }

        items.Clear();
        released.Clear();

        // With both lists empty, the pool builds fresh instances up to maxItems again.
        count = 0;
    }

    public virtual AbstractPoolableBehaviour GetPoolObject()
    {
        AbstractPoolableBehaviour poolObject = null;

        // Returned objects are reused only once count has reached maxItems. Example: maxItems 10,
        // count 10 and three items waiting → items[0] is reused; count 10 with none waiting →
        // null.
        if (items.Count != 0 && count >= maxItems)
        {
            poolObject = items[0];
            items.RemoveAt(0);

            // Handed-out objects are always tracked, so ClearSpawns can destroy them.
            released.Add(poolObject);
        }
        else if (count < maxItems)
        {
            if (prefab != null)
            {
                GameObject obj = GameObject.Instantiate(prefab.gameObject);
                AbstractPoolableBehaviour objComponent = obj.GetComponent<AbstractPoolableBehaviour>();

                if (objComponent != null)
                {
                    poolObject = objComponent;
                    // The instance can hand itself back here through ReturnToOwner.
                    poolObject.Owner = this;

                    count += 1;

                    released.Add(poolObject);
                }
            }
        }

        return poolObject;

    }

    IPoolable IObjectPool.GetPoolObject()
    {
        return GetPoolObject();
    }
}
