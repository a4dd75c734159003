using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// object spawner list. Contains a list of different objects to spawn.
/// </summary>
[System.Serializable]
public class ObjectSpawnerList : ScriptableObject, IList<ObjectSpawner>
{
    /// <summary>
    /// Unity serializes this list with the asset. The initializer gives a new instance an empty
    /// list.
    /// </summary>
    [SerializeField]
    private List<ObjectSpawner> listData = new List<ObjectSpawner>();


    /// <summary>
    /// Unity can load the field as null. Restoring an empty list keeps every IList member from
    /// throwing on a fresh or reloaded asset.
    /// </summary>
    public void OnEnable()
    {
        if (listData == null)
        {
            listData = new List<ObjectSpawner>();
        }
    }

    #region MEMBERS
    /// <summary>
    /// The index must be in [0, Count). Anything else throws from the underlying List.
    /// </summary>
    public ObjectSpawner this[int index]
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
    public void Add(ObjectSpawner item)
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
    public bool Contains(ObjectSpawner item)
    {
        return listData.Contains(item);
    }

    /// <summary>
    /// copy the datalist to the array.
    /// </summary>
    /// <param name="array"></param>
    /// <param name="arrayIndex"></param>
    public void CopyTo(ObjectSpawner[] array, int arrayIndex)
    {
        listData.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Adding or removing while this enumerator is live throws, and SpawnController enumerates
    /// during every tick.
    /// </summary>
    public IEnumerator<ObjectSpawner> GetEnumerator()
    {
        return listData.GetEnumerator();
    }

    public int IndexOf(ObjectSpawner item)
    {
        return listData.IndexOf(item);
    }

    public void Insert(int index, ObjectSpawner item)
    {
        listData.Insert(index, item);
    }

    public bool Remove(ObjectSpawner item)
    {
        return listData.Remove(item);
    }

    public void RemoveAt(int index)
    {
        listData.RemoveAt(index);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return listData.GetEnumerator();
    }


    /// <summary>
    /// sorts data using LINQ. Differnt from List.Sort, which sorts in-place.
    /// </summary>
    public void Sort()
    {
        // This swaps in a new list ordered by GetOrder(). OrderBy is stable, so spawners with
        // equal order keep their relative position. Enumerators taken before the call still walk
        // the old list.
        if (listData != null)
        {
            var sortedList = listData.OrderBy(ele => ele.GetOrder());
            listData = sortedList.ToList();
        }
    }
    /// <summary>
    /// Sorts using List.Sort
    /// </summary>
    /// <param name="comparison"></param>
    public void Sort(Comparison<ObjectSpawner> comparison)
    {
        listData.Sort(comparison);
    }
    /// <summary>
    /// Sorts using List.Sort
    /// </summary>
    /// <param name="comparer"></param>
    public void Sort(IComparer<ObjectSpawner> comparer)
    {
        listData.Sort(comparer);
    }
    /// <summary>
    /// Sorts using List.Sort
    /// </summary>
    /// <param name="index"></param>
    /// <param name="count"></param>
    /// <param name="comparer"></param>
    public void Sort(int index, int count, IComparer<ObjectSpawner> comparer)
    {
        listData.Sort(index, count, comparer);
    }
    #endregion
}
