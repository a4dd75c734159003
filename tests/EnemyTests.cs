/*
 * Exercises each enemy type in a running round: where the first spawn tick places enemies, the
 * roamer's health pips and return to the arena, the maker's asteroid drops, the asteroid's damage
 * forms, the follower's circle around the player, the chaser's and turret's firing and movement,
 * and the sound of effect prefabs. Most tests call Game and QuietRound from the Play base so that
 * only one hand-spawned enemy acts, and Spawned pulls that enemy from its spawner. Time advances
 * through Do wait commands, or through single Host.Frame calls where a test must watch every
 * frame. Private fields are read by reflection through Field.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
    /// <summary>Spawns one enemy from its spawner as a spawn tick does.</summary>
    private T Spawned<T>(float x = -25, float z = -15) where T : Component
    {
        // Takes the first spawner in the controller's private list whose prefab carries T, so if
        // several spawners share a type, the earliest in the list wins.
        ObjectSpawner spawner = Field<ObjectSpawnerList>(GameManager.Instance.SpawnController, "spawners")
            .First(s => Field<GameObject>(s, "prefab").GetComponent<T>() != null);
        AbstractPoolableBehaviour enemy = spawner.GetPoolObject();
        // The pooled object is made inactive before it is moved, so Enable starts it fresh at (x,
        // 0, z) rather than where the pool left it.
        enemy.gameObject.SetActive(false);
        enemy.transform.position = new Vector3(x, 0, z);
        enemy.Enable();
        // The 0.1 second wait lets the enemy run its first frames before the test reads it.
        Do("wait 0.1");
        return enemy.GetComponent<T>();
    }

    [Fact]
    public void TheFirstTickSpawnsOneOfEachEnemyAtShuffledSpawnPoints()
    {
        Game();
        // Game leaves the program on the menu, and pressing Play starts the round whose first tick
        // the assertions inspect.
        Do("press Play");
        var points = Find("Spawn Points").GetComponentsInChildren<SpawnPositionSphere>().Select(p => p.transform.position).ToList();
        var enemies = All<AbstractAIController>();
        // Names are sorted so the check does not depend on spawn order, which the shuffle varies;
        // each of the five types must appear exactly once.
        Assert.Equal(new[] { "Chaser(Clone)", "Follower(Clone)", "Maker(Clone)", "Roamer(Clone)", "Turret(Clone)" }, enemies.Select(e => e.name).OrderBy(n => n));
        Assert.All(enemies, e => Assert.Contains(e.transform.position, points));
        // Five distinct positions means no two enemies shared a spawn point.
        Assert.Equal(5, enemies.Select(e => e.transform.position).Distinct().Count());

        SpawnController spawns = GameManager.Instance.SpawnController;
        // After a pause and a stop, StartSpawns must bring enemies back within 3.5 seconds.
        spawns.PauseSpawns();
        spawns.StopSpawns();
        spawns.StartSpawns();
        Do("wait 3.5");
        Assert.NotEmpty(All<AbstractAIController>());
    }

    [Fact]
    public void RoamerHidesPipsAsItIsHurtAndHeadsBackFromOutside()
    {
        Game();
        QuietRound();
        var roamer = Spawned<RoamerAIController>();
        // One point of damage hides the last of the three pips, read in child order.
        roamer.GetComponent<BaseEnemyKillable>().ChangeHealth(-1);
        var pips = roamer.GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(new[] { true, true, false }, pips.Select(p => p.enabled));

        // x = 45 is well past the x = 29.8 that RoundTests uses for the east wall; within 8
        // seconds the roamer must be back inside the arena bounds.
        roamer.transform.position = new Vector3(45, 0, 0);
        Do("wait 8");
        Assert.True(BoundaryBehaviour.Instance.Bounds.Contains(roamer.transform.position));
    }

    [Fact]
    public void MakerDropsAnAsteroidEveryTwoSecondsOnlyInsideTheArena()
    {
        Game();
        QuietRound();
        var maker = Spawned<MakerAIController>();
        var seen = new HashSet<AsteroidProjectileBehaviour>();
        Transform drop = maker.GetComponentInChildren<SpawnPositionSphere>().transform;
        // Steps 250 single frames so that each new asteroid is checked on the frame it appears;
        // exactly two must appear in that span.
        for (int frame = 0; frame < 250; frame++)
        {
            Host.Frame();
            // seen.Add returns true only for an asteroid not yet recorded, so this filter yields
            // each asteroid once and records it at the same time.
            foreach (var rock in All<AsteroidProjectileBehaviour>().Where(seen.Add))
            {
                // A new asteroid must start within 0.2 units of the maker's child
                // SpawnPositionSphere.
                Assert.True((rock.transform.position - drop.position).magnitude < 0.2f);
            }
        }
        Assert.Equal(2, seen.Count);

        // Placed at x = 60, outside the arena, the maker must drop nothing new for 4 seconds;
        // DoesNotContain with seen.Add fails on any asteroid not already recorded.
        maker.transform.position = new Vector3(60, 0, 0);
        Do("wait 4");
        Assert.DoesNotContain(All<AsteroidProjectileBehaviour>(), seen.Add);
    }

    [Fact]
    public void AsteroidFormFollowsDamageAndItHurtsWhatItHits()
    {
        Game();
        QuietRound();
        var maker = Spawned<MakerAIController>();
        // The asteroid is taken straight from the maker's pool and enabled by hand instead of
        // waiting for a drop.
        var rock = (AsteroidProjectileBehaviour)maker.GetPoolObject();
        rock.Enable();
        rock.Owner = maker;
        // forms holds two children: the first shows at full health, and one point of damage
        // switches to the second.
        Assert.Equal(new[] { true, false }, rock.forms.Select(f => f.activeSelf));
        rock.ChangeHealth(-1);
        Assert.Equal(new[] { false, true }, rock.forms.Select(f => f.activeSelf));

        var roamer = Spawned<RoamerAIController>(20, 10);
        // The roamer at (20, 10) is made kinematic so that physics does not move it away before
        // the asteroid is placed on its position.
        roamer.GetComponent<Rigidbody>().isKinematic = true;
        rock.transform.position = roamer.transform.position;
        Do("wait 0.05");
        // The hit takes the roamer's health down by one, to 2. rock == null uses Unity's
        // overloaded equality, which is true once the asteroid has been destroyed.
        Assert.Equal(2, roamer.GetComponent<BaseEnemyKillable>().CurrentHealth);
        Assert.True(rock == null);
    }

    [Fact]
    public void FollowerKeepsToItsCircleAroundThePlayer()
    {
        Game();
        QuietRound();
        var follower = Spawned<FollowTargetAIController>();
        var move = follower.GetComponent<SmoothSimpleGoalMoveable>();
        // goal keeps the last GoalPosition seen, so each change marks the moment the follower
        // picked its next point.
        Vector3 goal = move.GoalPosition;
        int reached = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Frame();
            if (move.GoalPosition != goal)
            {
                // At each change the follower is 7.5–8.5 units from the origin, where the player
                // stays in a quiet round, and the new goal lies 8 units out, to three decimal
                // places.
                Assert.InRange(follower.transform.position.magnitude, 7.5f, 8.5f);
                Assert.Equal(8f, move.GoalPosition.magnitude, 3);
                goal = move.GoalPosition;
                reached++;
            }
        }
        // At least one change must happen in 600 frames, or the loop has checked nothing.
        Assert.True(reached > 0);
        // With the player moved away and deactivated, the follower falls back to roaming with a
        // goal about 4 units from itself, and that goal must still hold half a second later.
        Vector3 roamGoal = RoamGoalWithThePlayerAway(follower, Object.FindObjectOfType<PlayerBehaviour>().gameObject, 4);
        Do("wait 0.5");
        Assert.Equal(roamGoal, move.GoalPosition);
    }

    /// <summary>Moves the player, makes it inactive and returns the enemy's next goal, which lies followDistance/2 from the enemy.</summary>
    private static Vector3 RoamGoalWithThePlayerAway(AbstractAIController enemy, GameObject player, float roam)
    {
        var move = enemy.GetComponent<SmoothSimpleGoalMoveable>();
        // The player gets one frame at (12, 0, 5) before it is deactivated; the goal is then
        // watched frame by frame, for up to 1200 frames, until it changes.
        player.transform.position = new Vector3(12, 0, 5);
        Host.Frame();
        player.SetActive(false);
        Vector3 goal = move.GoalPosition;
        for (int frame = 0; move.GoalPosition == goal && frame < 1200; frame++)
        {
            Host.Frame();
        }
        // The new goal must lie within 0.2 of roam from the enemy's current position.
        Assert.InRange((move.GoalPosition - enemy.transform.position).magnitude, roam - 0.2f, roam + 0.2f);
        return move.GoalPosition;
    }

    private static List<SingleBulletBehaviour> EnemyBullets()
    {
        // Collects every SingleBulletBehaviour in the scene whose Owner is null, which these tests
        // count as enemy shots.
        return Host.SceneObjects().Select(g => g.GetComponent<SingleBulletBehaviour>()).Where(b => b != null && b.Owner == null).ToList();
    }

    [Fact]
    public void ChaserFiresAlongItsFacingOnlyWithThePlayerInItsCone()
    {
        Game();
        QuietRound();
        var chaser = Spawned<ChaseAndShootAIController>();
        GameObject player = Object.FindObjectOfType<PlayerBehaviour>().gameObject;
        // The player is sent away first so that the chaser stops chasing; the player then returns
        // at (0.5, 0, 0).
        RoamGoalWithThePlayerAway(chaser, player, 5);
        player.SetActive(true);
        Object.FindObjectOfType<PlayerBehaviour>().transform.position = new Vector3(0.5f, 0, 0);
        Host.Frame();
        // Disabling the controller and stopping movement hold the chaser at (-5, 0, -10) facing
        // +z, with the player 10 units ahead and 5.5 across, about 29 degrees off its facing.
        chaser.enabled = false;
        chaser.GetComponent<AbstractEnemyMoveable>().StopAllMovement();
        chaser.transform.position = new Vector3(-5, 0, -10);
        chaser.transform.rotation = Quaternion.identity;
        // Old enemy shots are destroyed so that Single finds only the shot fired in the next 1.05
        // seconds; its velocity must be exactly 15 along the facing, not aimed at the player.
        EnemyBullets().ForEach(b => Object.Destroy(b.gameObject));
        Do("wait 1.05");
        var shot = EnemyBullets().Single();
        Assert.Equal(new Vector3(0, 0, 15), shot.GetComponent<Rigidbody>().velocity);

        // Turned to face -z, the chaser has the player behind it, so no shot follows in 2 seconds
        // and the count stays at one.
        chaser.transform.rotation = Quaternion.Euler(0, 180, 0);
        Do("wait 2");
        Assert.Single(EnemyBullets());
    }

    [Fact]
    public void TurretStopsAtItsPointFiresThenMovesOn()
    {
        Game();
        QuietRound();
        var turret = Spawned<MovingTurretAIController>();
        var body = turret.GetComponent<Rigidbody>();
        int frames = 0;
        // Steps frames until the private isShooting flag turns on, up to 1200 frames; at that
        // point the body must be kinematic, holding the turret in place.
        while (!Field<bool>(turret, "isShooting") && frames++ < 1200)
        {
            Host.Frame();
        }
        Assert.True(body.isKinematic);
        Vector3 stop = turret.transform.position;
        // Shooting has ended 3.5 seconds later, and half a second after that the turret has left
        // its stop point.
        Do("wait 3.5");
        Assert.False(Field<bool>(turret, "isShooting"));
        Do("wait 0.5");
        Assert.NotEqual(stop, turret.transform.position);
    }

    [Fact]
    public void SharpRoamTurnsAtOnceTowardItsGoalAndGoesThere()
    {
        Game();
        QuietRound();
        var turret = Spawned<MovingTurretAIController>();
        var move = turret.GetComponent<SharpRoamMoveable>();
        // goalPos is read right after spawning, and the turret must already face it within 0.1
        // degrees, with no gradual turn.
        Vector3 goal = Field<Vector3>(move, "goalPos");
        Assert.True(Vector3.Angle(turret.transform.forward, goal - turret.transform.position) < 0.1f);
        int frames = 0;
        while (!move.IsCloseEnoughToGoal(0.1f) && frames++ < 1200)
        {
            Host.Frame();
        }
        // frames < 1200 shows the loop ended by reaching within 0.1 of the goal and not by the
        // frame cap.
        Assert.True(frames < 1200);
    }

    [Fact]
    public void EffectsVaryTheirSoundAndRemoveThemselves()
    {
        Game();
        QuietRound();
        // The click at (600, 300) fires a shot, and the log then holds the muzzle flash's pitch
        // line.
        Do("wait 1.2", "click 600 300", "wait 0.05");
        string printed = Printed();
        // Takes the text after the first "sets Pitch to " up to the line end, parsed with
        // invariant culture so the decimal point reads the same on any machine.
        float pitch = float.Parse(printed.Split("sets Pitch to ")[1].Split('\n')[0], System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(pitch, 0.9f, 1.1f);
        Assert.Contains("audio: Muzzle Flash(Clone) plays Pew", printed);
        GameObject flash = Find("Muzzle Flash(Clone)");
        // The flash must be gone within 1.1 seconds; flash == null relies on Unity's equality for
        // destroyed objects.
        Do("wait 1.1");
        Assert.True(flash == null);

        // Instantiates a shot effect from a pooled bullet's private prefab and renames its
        // highpass variable to Cutoff; Printed clears the log first, so the next read holds only
        // the mixer error.
        var companion = Find("Bullet Pool").GetComponentInChildren<SingleBulletBehaviour>();
        var effect = Object.Instantiate(Field<GameObject>(companion, "shotEffectPrefab"));
        effect.GetComponent<VFXAudioCompanion>().highpassFreqVarName = "Cutoff";
        Printed();
        Do("wait 0.1");
        Assert.Contains("Error: No variable on mixer SFX named Cutoff", Printed());
    }
}
