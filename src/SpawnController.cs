using System.Collections;
using UnityEngine;

/// <summary>
/// Controls spawning of Objects
/// </summary>
[System.Serializable]
public class SpawnController : MonoBehaviour, ISerializationCallbackReceiver
{
    #region VARIABLES
    /// <summary>
    /// Milliseconds between ticks. With the default of 16, each wait is 0.016 s, about 62 ticks per
    /// second.
    /// </summary>
    [SerializeField]
    private int tickRate = 16;

    [SerializeField]
    private ObjectSpawnerList spawners;

    private bool isPaused = false;
    private bool isStopped = true;

    /// <summary>
    /// This is the sum of tickRate, not measured time. Each wait can overrun to the next frame, so
    /// real time is always at least this. It also keeps advancing while paused.
    /// </summary>
    private int msPassed = 0;

    private Transform[] spawnPoints;
    private int spawnIdx;

    private IEnumerator tickCoroutine;
    #endregion

    /// <summary>
    /// create scriptable object instances here. 
    /// instead of putting createinstance in the constructor because serialization breaks).
    /// </summary>
    /// <param name="owner"></param>
    public static void CreateSpawners(SpawnController owner)
    {
        owner.spawners = ScriptableObject.CreateInstance<ObjectSpawnerList>();
    }

    

    private void Start()
    {
        spawnPoints = GatherSpawnPoints();
        tickCoroutine = TickSpawns();
        // Points must be gathered before the shuffle, because the shuffle reorders that array.
        ShuffleSpawnPoints();
    }

    /// <summary>
    /// Sorting on both sides of serialization keeps the tick loop visiting spawners in GetOrder
    /// order.
    /// </summary>
    public void OnBeforeSerialize()
    {
        if (spawners != null)
        {
            spawners.Sort();
        }
    }

    public void OnAfterDeserialize()
    {
        if (spawners != null)
        {
            spawners.Sort();
        }
    }

    /// <summary>
    /// Find all the spawn points. Store in an array.
    /// </summary>
    /// <returns></returns>
    private Transform[] GatherSpawnPoints()
    {
        // This requires a child named "Spawn Points". Find returns null without it, and the call
        // then throws. Spheres nested at any depth are collected.
        SpawnPositionSphere[] spawnPointsLocal = transform.Find("Spawn Points").GetComponentsInChildren<SpawnPositionSphere>();
        Transform[] retVal = new Transform[spawnPointsLocal.Length];
        for (int idx = 0; idx < spawnPointsLocal.Length; ++idx)
        {
            retVal[idx] = spawnPointsLocal[idx].transform;
        }
        return retVal;
    }
    /// <summary>
    /// Use the Fisher-Yates shuffle
    /// </summary>
    private void ShuffleSpawnPoints()
    {
        Transform temp;
        int randIdx;

        for (int idx = spawnPoints.Length - 1; idx >= 1; --idx)
        {
            // The int overload of Range excludes its max, so idx + 1 lets an element stay in
            // place. Every permutation is equally likely. Arrays of length 0 or 1 skip the loop.
            randIdx = UnityEngine.Random.Range(0, idx + 1);

            //swap 
            temp = spawnPoints[randIdx];
            spawnPoints[randIdx] = spawnPoints[idx];
            spawnPoints[idx] = temp;
        }
    }

    /// <summary>
    /// Goes through every spawner and tries to spawn an object.
    /// </summary>
    /// <returns></returns>
    IEnumerator TickSpawns()
    {
        while (!isStopped)
        {
            if (!isPaused)
            {
                foreach (ObjectSpawner spawner in spawners)
                {
                    //get the scores
                    if (spawner.ShouldSpawn(GameManager.Instance.Score, msPassed))
                    {
                        AbstractPoolableBehaviour spawnedObject = spawner.GetPoolObject();
                        if (spawnedObject != null)
                        {
                            // The object is moved while inactive and is enabled only once it sits
                            // at the spawn point.
                            spawnedObject.gameObject.SetActive(false);

                            //when spawning, reset the spawn points for a rotation around
                            if (spawnIdx == spawnPoints.Length)
                            {
                                ShuffleSpawnPoints();
                                spawnIdx = 0;
                            }
                            // spawnIdx walks the shuffled array, and a full pass triggers a
                            // reshuffle, so each point gets one spawn per round. At least one
                            // spawn point is needed.
                            spawnedObject.gameObject.transform.position = spawnPoints[this.spawnIdx++].position;

                            spawnedObject.Enable();
                        }
                    }
                }
            }
            // The wait comes before the increment, so the first tick sees msPassed as 0.
            yield return new WaitForSeconds(tickRate / 1000.0f);
            msPassed += tickRate;
        } 
    }

    /// <summary>
    /// pause all the spawns
    /// </summary>
    public void PauseSpawns()
    {
        isPaused = true;
    }

    /// <summary>
    /// stop all the spawns
    /// </summary>
    public void StopSpawns()
    {
        // Clearing the flag alone would end the loop only after its current wait.
        StopCoroutine(tickCoroutine);
        isStopped = true;
        isPaused = false;

        foreach (ObjectSpawner spawner in spawners)
        {
            spawner.ClearSpawns();
        }
    }
    /// <summary>
    /// start the spawns
    /// </summary>
    /// <param name="startPaused"></param>
    public void StartSpawns(bool startPaused = false)
    {
        //resume paused game
        if (isPaused)
        {
            // Resuming keeps msPassed, so spawn timing continues where it left off.
            isPaused = false;
            isStopped = false;
        }

        //start coroutine
        else if (isStopped)
        {
            // A fresh start resets time to 0. With startPaused, the coroutine runs but spawns
            // nothing until StartSpawns is called again.
            this.isPaused = startPaused;
            isStopped = false;
            this.msPassed = 0;

            StartCoroutine(tickCoroutine);
        }
    }
}
