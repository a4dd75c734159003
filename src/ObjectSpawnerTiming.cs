/*
 * Stores a score threshold and a spawn rate as a serialized asset. Instances are compared and
 * equated by score alone, so two timings with equal scores count as equal and sort together
 * whatever their spawn rates.
 */
using System;
using UnityEngine;

/// <summary>
/// Handles when the objects should be spawned
/// </summary>
[System.Serializable]
public class ObjectSpawnerTiming : ScriptableObject, IEquatable<ObjectSpawnerTiming>, IComparable<ObjectSpawnerTiming>
{
    #region VARIABLES
    [SerializeField]
    private int score = 0;
    [SerializeField]
    private int spawnRate = 1000;

    #endregion

    #region MEMBERS
    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
        }
    }

    public int SpawnRate
    {
        get
        {
            return spawnRate;
        }
        set
        {
            spawnRate = value;
        }
    }

    

    public int CompareTo(ObjectSpawnerTiming other)
    {
        // A null other is treated as smaller, so nulls come first in an ascending sort.
        if (other == null)
        {
            return 1;
        }

        return Score.CompareTo(other.Score);
    }

    public bool Equals(ObjectSpawnerTiming other)
    {
        bool retVal = true;
        if (other == null)
        {
            retVal = false;
        }
        else
        {
            retVal = this.Score == other.Score;
        }

        return retVal;
    }

    /// <summary>
    /// Hashes only the score, matching Equals, so equal timings share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return Score.GetHashCode();
    }
    #endregion
}
