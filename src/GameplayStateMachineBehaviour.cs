/*
 * Runs one round of play as an animator sub-state machine. On entry it resets lives and score,
 * spawns the selected or default ship at the origin, points the camera at it, may show a timed
 * tutorial and starts spawning. Each death costs a life. With lives left, spawning pauses and a
 * coroutine on the GameManager respawns the ship after a delay; otherwise spawning stops,
 * projectiles are cleared and gameplay is closed. On exit the ship is destroyed, the score is
 * reported and saved, and the game-over trigger is set.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class GameplayStateMachineBehaviour : AbstractGameStateBehaviour
{
    private Animator anim;
    protected PlayerBehaviour player;

    public GameObject tutorialTextPrefab;
    public int maxTutorialScore = 10;

    private int livesParam;
    
    /// <summary>
    /// Overwritten with GameManager.playerLives on each entry.
    /// </summary>
    private int currentLives = -100;

    private CinemachineVirtualCamera virtualCamera;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);

        currentLives = GameManager.Instance.playerLives;

        anim = animator;
        // Hash of the "lives" animator parameter, which mirrors currentLives.
        livesParam = Animator.StringToHash("lives");

        anim.SetInteger(livesParam, currentLives);

        // The tutorial only appears for players whose best score is at most maxTutorialScore, and
        // it removes itself after five seconds.
        if(GameManager.Instance.HighScore <= maxTutorialScore && tutorialTextPrefab != null)
        {
            GameObject tutorial = Instantiate(tutorialTextPrefab);
            Destroy(tutorial, 5.0f);
        }

        GameObject playerObj;

        if (GameManager.Instance.ShipData != null)
        {
            playerObj = Instantiate(GameManager.Instance.ShipData.gameplayPrefab, Vector3.zero, Quaternion.identity);
        }
        else
        {
            playerObj = Instantiate(GameManager.Instance.defaultPrefab, Vector3.zero, Quaternion.identity);
        }

        player = playerObj.GetComponent<PlayerBehaviour>();

        // Each round creates a new ship and subscribes to that ship's own Death event.
        player.Death += Player_KillableDeath;

        virtualCamera = FindObjectOfType<CinemachineVirtualCamera>();
        virtualCamera.Follow = player.transform;

        // Forced so the reset works even when CanChangeScore is false. Subtracting the score sets
        // it to zero, which also puts timeScale back to 1.
        GameManager.Instance.ChangeScore(-GameManager.Instance.Score, true);

        player.Spawn(GameManager.Instance.invulnerabilityTime, currentLives);

        GameManager.Instance.SpawnController.StartSpawns(false);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);

        virtualCamera.Follow = null;
        // Recentres the camera once it stops following the ship.
        virtualCamera.transform.localPosition = Vector3.zero;
        player.Clear();
        Destroy(player.gameObject);

        if(GameManager.Instance.Leaderboard != null)
        {
            // Reports through whichever Social platform is active; the callback only logs the
            // outcome.
            Social.ReportScore(GameManager.Instance.Score, GameManager.Instance.Leaderboard.id, (bool success) =>
            {
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            });
        }


        //Save highscore
        PlayerPrefs.SetInt("HighScore", GameManager.Instance.HighScore);

        // Undoes the score-based speed-up before the game-over screens.
        Time.timeScale = 1;

        animator.SetTrigger("GameOver_Enter");
    }

    private void Player_KillableDeath(object sender, KillableDeathArgs e)
    {
        player.Kill();
        currentLives -= 1;

        if (currentLives > 0)
        {
            anim.SetInteger(livesParam, currentLives);
            // Runs on the GameManager because a StateMachineBehaviour is not a MonoBehaviour and
            // cannot start coroutines itself.
            GameManager.Instance.StartCoroutine(PlayerRespawnTimer(GameManager.Instance.timeBetweenRespawn));
        }
        else
        {
            // The last life is gone, so spawning ends for good and any projectiles still in flight
            // are removed before gameplay closes.
            GameManager.Instance.SpawnController.StopSpawns();

            //Destroy existing projectiles
            AbstractProjectileBehaviour[] projectiles = FindObjectsOfType<AbstractProjectileBehaviour>();
            for(int i = 0; i < projectiles.Length; i++)
            {
                Destroy(projectiles[i].gameObject);
            }

            anim.SetTrigger("Gameplay_Close");
        }
    }

    private IEnumerator PlayerRespawnTimer(float time)
    {
        // Spawning stays paused for the whole delay and resumes after the ship respawns with its
        // invulnerability.
        GameManager.Instance.SpawnController.PauseSpawns();
        // WaitForSeconds is scaled by Time.timeScale, so at a timeScale of 2 a 3-second delay
        // takes 1.5 real seconds.
        yield return new WaitForSeconds(time);
        player.Spawn(GameManager.Instance.invulnerabilityTime, currentLives);
        GameManager.Instance.SpawnController.StartSpawns(false);
    }

}
