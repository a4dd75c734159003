/*
 * Plays whole rounds: starting with the default ship, showing and removing the tutorial, firing
 * with recoil from pooled bullets, scoring a kill, the time scale set by score, deaths and
 * respawns, and the game-over screen with its leaderboard report. Crash waits until the ship can
 * be hurt, then puts it at x = 29.8, where the tests expect it to die against the east wall. Tests
 * that use up every life repeat Crash with a 3.1-second wait for each respawn.
 */
using System.Linq;
using Cinemachine;
using StandIn;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class RoundTests : Play
{
    /// <summary>
    /// The ship is looked up on every use, because after a respawn it can be a different object.
    /// </summary>
    private PlayerBehaviour Ship => Object.FindObjectOfType<PlayerBehaviour>();

    /// <summary>Waits for a ship that can be hurt, then flies it into the east wall.</summary>
    private void Crash()
    {
        // Steps frames until a ship exists and its private isInvulnerable flag is false, up to
        // 1200 frames.
        for (int i = 0; i < 1200 && (Ship == null || Field<bool>(Ship, "isInvulnerable")); i++)
        {
            Host.Frame();
        }
        Ship.transform.position = new Vector3(29.8f, 0, 0);
        Do("wait 0.1");
    }

    [Fact]
    public void PlayStartsARoundWithTheDefaultShip()
    {
        Game();
        Do("press Play", "wait 1");
        GameObject ship = Find("Scout(Clone)");
        Assert.Equal(Vector3.zero, ship.transform.position);
        Assert.Same(ship.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
        string screen = Screen();
        Assert.Contains("text Score: 000", screen);
        Assert.Contains("object PlayerShip_Life_03", screen);
        Assert.Contains("text Tutorial(Clone)", screen);
        // Five enemies after one second means one of each type from the first tick; the tutorial
        // must be gone 4.5 seconds later.
        Assert.Equal(5, All<AbstractAIController>().Length);
        Do("wait 4.5");
        Assert.Null(Find("Tutorial(Clone)"));
    }

    [Fact]
    public void NoTutorialPastItsHighScore()
    {
        // A saved high score of 11 is enough to skip the tutorial.
        Game("HighScore=11");
        Do("press Play", "wait 1");
        Assert.Null(Find("Tutorial(Clone)"));
    }

    [Fact]
    public void AClickTurnsTheShipAndFiresAPooledBulletWithRecoil()
    {
        Game();
        // Click (600, 300) lies to the +x side of the ship, so it faces +x, recoils toward -x and
        // its bullet moves +x.
        Do("press Play", "wait 0.5", "click 600 300", "wait 0.05");
        PlayerBehaviour ship = Ship;
        Assert.True(ship.transform.forward.x > 0.99f);
        Assert.True(ship.GetComponent<Rigidbody>().velocity.x < 0);
        var bullet = Find("Bullet Pool").GetComponentInChildren<SingleBulletBehaviour>();
        Assert.True(bullet.GetComponent<Rigidbody>().velocity.x > 0);

        // After 3 seconds the bullet is inactive but still in the ship's private items list, so it
        // went back to the pool.
        Do("wait 3");
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Contains(bullet, Field<System.Collections.Generic.List<SingleBulletBehaviour>>(ship, "items"));
    }

    [Fact]
    public void AKillScoresAndReturnsTheEnemyToItsPool()
    {
        Game();
        Do("press Play", "wait 1.2");
        var follower = All<FollowTargetAIController>().Single();
        // The follower is held kinematic at (8, 0, 0), where the click at (480, 300) is expected
        // to aim. The kill gives 2 points, which also become the high score.
        follower.transform.position = new Vector3(8, 0, 0);
        follower.GetComponent<Rigidbody>().isKinematic = true;
        Do("click 480 300", "wait 0.8");
        Assert.False(follower.gameObject.activeSelf);
        Assert.Equal(2, GameManager.Instance.Score);
        Assert.Equal(2, GameManager.Instance.HighScore);
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.Contains("text Score: 002", Screen());
    }

    [Fact]
    public void ScoreSetsTheTimeScaleBetweenOneAndThree()
    {
        Game();
        // Scores add up: 49 keeps time scale 1, 49 + 51 = 100 gives 2, and 200 gives 3. With
        // CanChangeScore false, a further 5 is ignored and the score stays 200.
        GameManager.Instance.ChangeScore(49);
        Assert.Equal(1f, Time.timeScale);
        GameManager.Instance.ChangeScore(51);
        Assert.Equal(2f, Time.timeScale);
        GameManager.Instance.ChangeScore(100);
        Assert.Equal(3f, Time.timeScale);
        GameManager.Instance.CanChangeScore = false;
        GameManager.Instance.ChangeScore(5);
        Assert.Equal(200, GameManager.Instance.Score);
    }

    [Fact]
    public void ADeathCostsALifeAndTheShipRespawnsInvulnerable()
    {
        Game();
        Do("press Play");
        PlayerBehaviour first = Ship;
        // While the ship is dead the spawner is paused. 3 seconds later a ship is back at the
        // origin with one life icon fewer, and spawning has resumed.
        Crash();
        Assert.False(first.gameObject.activeSelf);
        Assert.True(Field<bool>(GameManager.Instance.SpawnController, "isPaused"));

        Do("wait 3");
        PlayerBehaviour ship = Ship;
        Assert.Equal(Vector3.zero, ship.transform.position);
        Assert.Null(Find("PlayerShip_Life_03"));
        Assert.NotNull(Find("PlayerShip_Life_02"));
        Assert.False(Field<bool>(GameManager.Instance.SpawnController, "isPaused"));

        // The new ship survives 0.5 seconds at the wall but is gone by 1.1, so its invulnerability
        // ends between those two times.
        ship.transform.position = new Vector3(29.8f, 0, 0);
        Do("wait 0.5");
        Assert.True(ship.gameObject.activeSelf);
        Do("wait 0.6");
        Assert.False(ship.gameObject.activeSelf);
    }

    [Fact]
    public void RespawnClearsKillablesNearTheSpawnPointForNoPoints()
    {
        Game();
        Do("press Play");
        Crash();
        // A roamer at (5, 0, 0), near the origin, is cleared by the respawn that follows 2.7
        // seconds after the crash, and the score stays 0.
        Do("wait 2.7");
        var roamer = All<RoamerAIController>().First();
        roamer.transform.position = new Vector3(5, 0, 0);
        Do("wait 0.2");
        Assert.False(roamer.gameObject.activeSelf);
        Assert.Equal(0, GameManager.Instance.Score);
    }

    [Fact]
    public void TheLastLifeEndsTheRoundAndReportsTheScore()
    {
        Game();
        Do("press Play", "wait 1.2");
        // 60 points are added first; the loop keeps crashing the ship while the Animator stays in
        // Gameplay.Open.
        GameManager.Instance.ChangeScore(60);
        while (Object.FindObjectOfType<Animator>().CurrentStateName == "Gameplay.Open")
        {
            Crash();
            Do("wait 3.1");
        }
        Do("wait 0.5");
        int score = GameManager.Instance.Score;
        // The final score must be reported and saved as the high score, the time scale must return
        // to 1, and every enemy and projectile must be gone.
        Assert.Contains("Reported score successfully", Printed());
        string screen = Screen();
        Assert.Contains("state GameOver.Open", screen);
        Assert.Contains("text Final Score: " + score.ToString("D3"), screen);
        Assert.Contains("text Best Score: " + score.ToString("D3"), screen);
        Assert.Contains("HighScore=" + score, Saved);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(All<AbstractAIController>());
        Assert.Empty(All<AbstractProjectileBehaviour>());
        // The leaderboard must hold the one reported score, and a LocalScore formats its value as
        // the plain number.
        Social.LoadScores(Scenes.LeaderboardId, scores => Assert.Equal(score, scores.Single().value));
        Assert.Equal("42", new LocalScore { value = 42 }.formattedValue);

        Do("press Retry", "wait 1");
        Assert.Contains("state Gameplay.Open", Screen());
        Assert.NotNull(Ship);
    }

    [Fact]
    public void GameOverLeadsBackToTheMenu()
    {
        Game();
        QuietRound();
        // Three crashes use up the three lives shown by the life icons, which ends the round.
        for (int i = 0; i < 3; i++)
        {
            Crash();
            Do("wait 3.1");
        }
        Do("press Menu", "wait 1");
        Assert.Contains("state MainMenu.Open", Screen());
    }
}
