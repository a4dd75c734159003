using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of timings with different variables for spawning.
/// </summary>
[System.Serializable]
public class ObjectSpawnerTimingsList : ScriptableObject, IList<ObjectSpawnerTiming>
{
    #region VARIABLES
    /// <summary>
    /// Serialized with the asset. Order is not required by GetNearestTiming.
    /// </summary>
    [SerializeField]
    private List<ObjectSpawnerTiming> listData = new List<ObjectSpawnerTiming>();
    #endregion

    #region MEMBERS
    public ObjectSpawnerTiming this[int index]
    {
        get
        {
            return listData[index];
        }

        set
        {
            listData[index] = value;
        }
    }

    /// <summary>
    /// Given a score, find the nearest largest spawn score that is less than or equal. Otherwise it returns
    /// null if no spawn score is less than or equal.
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    public ObjectSpawnerTiming GetNearestTiming(int score)
    {
        // This is a linear scan, so the list does not need to be sorted. For timings at 0, 100 and
        // 250, a score of 180 returns the 100 entry. A score of -5 returns null when no entry is
        // at or below it, and an empty list also returns null.
        ObjectSpawnerTiming retVal = null;

        foreach(ObjectSpawnerTiming timing in listData)
        {
            // A null entry in the list throws here.
            if (timing.Score <= score)
            {
                // The strict > keeps the first entry found when two share a score.
                if (retVal == null || timing.Score > retVal.Score)
                {
                    retVal = timing;
                }
            }
        }

        return retVal;
    }

    public int Count
    {
        get
        {
            return listData.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Add to the datalist.
    /// </summary>
    /// <param name="item"></param>
    public void Add(ObjectSpawnerTiming item)
    {
        listData.Add(item);
    }

    /// <summary>
    /// clear the datalist
    /// </summary>
    public void Clear()
    {
        listData.Clear();
    }

    /// <summary>
    /// does the datalist contain this object?
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Contains(ObjectSpawnerTiming item)
    {
        return listData.Contains(item);
    }

    /// <summary>
    /// copy the datalist to the array.
    /// </summary>
    /// <param name="array"></param>
    /// <param name="arrayIndex"></param>
    public void CopyTo(ObjectSpawnerTiming[] array, int arrayIndex)
    {
        listData.CopyTo(array, arrayIndex);
    }

    public IEnumerator<ObjectSpawnerTiming> GetEnumerator()
    {
        return listData.GetEnumerator();
    }

    public int IndexOf(ObjectSpawnerTiming item)
    {
        return listData.IndexOf(item);
    }

    public void Insert(int index, ObjectSpawnerTiming item)
    {
        listData.Insert(index, item);
    }

    public bool Remove(ObjectSpawnerTiming item)
    {
        return listData.Remove(item);
    }

    public void RemoveAt(int index)
    {
        listData.RemoveAt(index);
    }

    /// <summary>
    /// sorts using List.Sort
    /// </summary>
    public void Sort()
    {
        // This uses CompareTo, so it sorts ascending by Score. List.Sort is not stable, so entries
        // with equal scores may change places.
        listData.Sort();
    }
    /// <summary>
    /// sorts using List.Sort
    /// </summary>
    /// <param name="comparison"></param>
    public void Sort(Comparison<ObjectSpawnerTiming> comparison)
    {
        listData.Sort(comparison);
    }
    /// <summary>
    /// sorts using List.Sort
    /// </summary>
    /// <param name="comparer"></param>
    public void Sort(IComparer<ObjectSpawnerTiming> comparer)
    {
        listData.Sort(comparer);
    }
    /// <summary>
    /// sorts using List.Sort
    /// </summary>
    /// <param name="index"></param>
    /// <param name="count"></param>
    /// <param name="comparer"></param>
    public void Sort(int index, int count, IComparer<ObjectSpawnerTiming> comparer)
    {
        listData.Sort(index, count, comparer);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return listData.GetEnumerator();
    }

    #endregion


}
