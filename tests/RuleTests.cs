/*
 * Tests the rules behind spawning and unlocking directly on ScriptableObject instances: choosing
 * the timing for a score, when a spawner fires and how spawners sort, the ship unlock and new-ship
 * checks, and the caps on the enemy and bullet pools. Timing and Spawner build these objects in
 * code with no scene. The later tests start the game so they can reach the configured spawners and
 * ship.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    /// <summary>
    /// rate defaults to 1000 for tests that only care about the score.
    /// </summary>
    private static ObjectSpawnerTiming Timing(int score, int rate = 1000)
    {
        var timing = ScriptableObject.CreateInstance<ObjectSpawnerTiming>();
        timing.Score = score;
        timing.SpawnRate = rate;
        return timing;
    }

    private static ObjectSpawner Spawner(params ObjectSpawnerTiming[] timings)
    {
        var spawner = ScriptableObject.CreateInstance<ObjectSpawner>();
        foreach (var timing in timings)
        {
            spawner.Timings.Add(timing);
        }
        return spawner;
    }

    [Fact]
    public void NearestTimingIsTheHighestScoreAtOrBelow()
    {
        var list = ScriptableObject.CreateInstance<ObjectSpawnerTimingsList>();
        // An empty list gives null. With scores 250, 100, 0 and a second 100 added, 180 picks the
        // first 100 added, 250 matches exactly, 99 falls to 0, and -5, below every score, gives
        // null.
        Assert.Null(list.GetNearestTiming(5));
        ObjectSpawnerTiming zero = Timing(0), hundred = Timing(100), tie = Timing(100), top = Timing(250);
        list.Add(top);
        list.Add(hundred);
        list.Add(zero);
        list.Add(tie);
        Assert.Same(hundred, list.GetNearestTiming(180));
        Assert.Same(top, list.GetNearestTiming(250));
        Assert.Same(zero, list.GetNearestTiming(99));
        Assert.Null(list.GetNearestTiming(-5));
    }

    [Fact]
    public void SpawnerFiresOnMultiplesOfItsRateAndOrdersByFirstTiming()
    {
        ObjectSpawner spawner = Spawner(Timing(50, 32), Timing(0, 20));
        // At score 10 the timing at 0 with rate 20 applies, so 40 fires and 30 does not. At 60 the
        // timing at 50 with rate 32 applies, so 64 fires. A spawner whose only timing starts at 50
        // never fires at 10.
        Assert.True(spawner.ShouldSpawn(10, 40));
        Assert.False(spawner.ShouldSpawn(10, 30));
        Assert.True(spawner.ShouldSpawn(60, 64));
        Assert.False(Spawner(Timing(50)).ShouldSpawn(10, 0));

        // GetOrder gives 50, the first timing as added, until OnAfterDeserialize; after that it
        // gives 0, the lowest.
        Assert.Equal(50, spawner.GetOrder());
        spawner.OnAfterDeserialize();
        Assert.Equal(0, spawner.GetOrder());
        ObjectSpawner reloaded = Spawner();
        // With Timings set to null, OnAfterDeserialize and OnEnable must complete, and the spawner
        // then never fires.
        reloaded.Timings = null;
        reloaded.OnAfterDeserialize();
        reloaded.OnEnable();
        Assert.False(reloaded.ShouldSpawn(10, 40));
        ObjectSpawner empty = Spawner();
        // A spawner with no timings has order -1 and sorts ahead of the others; every spawner
        // compares greater than null.
        Assert.Equal(-1, empty.GetOrder());
        Assert.Equal(1, spawner.CompareTo(empty));
        Assert.Equal(-1, empty.CompareTo(spawner));
        Assert.Equal(1, spawner.CompareTo(null));
        Assert.True(Spawner(Timing(5)).CompareTo(Spawner(Timing(9))) < 0);

        var list = ScriptableObject.CreateInstance<ObjectSpawnerList>();
        ObjectSpawner late = Spawner(Timing(30)), early = Spawner(Timing(10)), alsoLate = Spawner(Timing(30));
        list.Add(late);
        list.Add(empty);
        list.Add(alsoLate);
        list.Add(early);
        // After sorting, the empty spawner comes first, then the rest by score, with the two at 30
        // expected in the order they were added.
        list.Sort();
        Assert.Equal(new[] { empty, early, late, alsoLate }, list.ToArray());
    }

    [Fact]
    public void ShipsUnlockAtTheirScoreAndAreNewOnlyOnceCrossed()
    {
        Game("HighScore=10", "LastHighScore=9");
        UnlockableShipData[] ships = GameManager.Instance.unlockableShips;
        // The Striker, ships[1], unlocks at 10. With LastHighScore 9 and HighScore 10 only it
        // counts as newly crossed, until UpdateLastHighScore runs. An unknown name falls back to
        // ships[0].
        Assert.False(ships[1].ShouldUnlock(9));
        Assert.True(ships[1].ShouldUnlock(10));
        Assert.False(GameManager.Instance.ShowNewShipNotification(ships[0]));
        Assert.True(GameManager.Instance.ShowNewShipNotification(ships[1]));
        Assert.False(GameManager.Instance.ShowNewShipNotification(ships[2]));
        GameManager.Instance.UpdateLastHighScore();
        Assert.False(GameManager.Instance.ShowNewShipNotification(ships[1]));
        Assert.Same(ships[1], GameManager.Instance.GetUnlockableShipData("Striker"));
        Assert.Same(ships[0], GameManager.Instance.GetUnlockableShipData("Nothing"));
    }

    [Fact]
    public void SpawnerPoolIsCappedAndReusesIdleObjectsOnlyAtTheCap()
    {
        Game();
        // The roamer spawner is picked as the one with order 0 and a cap of 4.
        ObjectSpawner roamers = Field<ObjectSpawnerList>(GameManager.Instance.SpawnController, "spawners").First(s => s.GetOrder() == 0 && s.maxItems == 4);
        var made = Enumerable.Range(0, 4).Select(i => roamers.GetPoolObject()).ToList();
        Assert.Equal(4, made.Distinct().Count());
        // Four distinct objects fill the cap and a fifth request gives null; a returned object is
        // made inactive and is handed out again.
        Assert.Null(roamers.GetPoolObject());
        roamers.ReturnPoolObject(made[2]);
        Assert.False(made[2].gameObject.activeSelf);
        Assert.Same(made[2], roamers.GetPoolObject());
    }

    [Fact]
    public void BulletPoolReclaimsTheOldestBulletAtItsCap()
    {
        Game();
        QuietRound();
        var ship = Object.FindObjectOfType<PlayerBehaviour>();
        var bullets = Enumerable.Range(0, 10).Select(i => ship.GetPoolObject()).ToList();
        Assert.Equal(10, bullets.Distinct().Count());
        // Ten bullets fill the ship's pool, so the eleventh and twelfth requests reuse the first
        // and second bullets, oldest first.
        Assert.Same(bullets[0], ship.GetPoolObject());
        Assert.Same(bullets[1], ship.GetPoolObject());
    }
}
