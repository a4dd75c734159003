/*
 * Holds game-wide state as a singleton: the score, the high score, the high score at the last
 * garage visit, the selected ship and the mute setting. Saved values are read from PlayerPrefs in
 * Awake and written back at set points: mute on each change, the high score on quit and the last
 * high score in UpdateLastHighScore. Each score change also raises Time.timeScale, so play speeds
 * up as the score grows. Static helpers let the state behaviours find tagged text fields and
 * components anywhere in an object's hierarchy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SocialPlatforms;

[RequireComponent(typeof(Animator))]
public class GameManager : Singleton<GameManager>
{
    public int playerLives = 3;
    public float timeBetweenRespawn = 3.0f;
    public float invulnerabilityTime = 1.0f;

    public GameObject newShipNotification;
    public AudioMixerSnapshot mutedSnapshot;
    public AudioMixerSnapshot unmutedSnapshot;
    [Tooltip("Base ship.  Only used on first launch and if player never selects a different ship")]
    public GameObject defaultPrefab;
    public UnlockableShipData[] unlockableShips;
    public LocalLeaderboard leaderboard;

    private bool isMuted;

    public SpawnController SpawnController { get; private set; }
    public int Score { get; private set; }
    public int HighScore { get; private set; }
    public int LastHighScore { get; private set; }
    /// <summary>
    /// Unlock score of the chosen ship; ships are saved and restored by unlockScore, so this value
    /// doubles as the ship key.
    /// </summary>
    public int SelectedScore { get; set; }
    public UnlockableShipData ShipData { get; set; }
    /// <summary>
    /// When false, ChangeScore ignores changes unless they are forced.
    /// </summary>
    public bool CanChangeScore { get; set; }

    public ILeaderboard Leaderboard { get; private set; }

    public bool IsMuted
    {
        get {return isMuted;}
        // Persists the choice and switches the mixer snapshot immediately, with zero transition
        // time.
        set
        {
            isMuted = value;
            if(isMuted)
            {
                PlayerPrefs.SetInt("IsMuted", 1);
                mutedSnapshot.TransitionTo(0.0f);
            }
            else
            {
                PlayerPrefs.SetInt("IsMuted", 0);
                unmutedSnapshot.TransitionTo(0.0f);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Loads saved data first, so that HighScore, IsMuted and ShipData hold their stored values
        // as soon as Awake finishes.
        GetPlayerPrefsData();

        CanChangeScore = true;
        Leaderboard = leaderboard;

    }

    private void Start()
    {
        SpawnController = FindObjectOfType<SpawnController>();

        // isMuted was loaded without going through the setter, so the matching snapshot has to be
        // applied by hand here.
        if(IsMuted)
        {
            mutedSnapshot.TransitionTo(0.0f);
        }
        else
        {
            unmutedSnapshot.TransitionTo(0.0f);
        }
    }

    public void ChangeScore(int points, bool isForced = false)
    {
        if(CanChangeScore || isForced)
        {
            Score += points;

            if(Score > HighScore)
            {
                HighScore = Score;
            }

            // Speed scales with the score at 50 points per 1x, clamped to 1–3. Example: a score of
            // 75 gives 1.5, a score of 20 gives 0.4, raised to 1, and a score of 200 gives 4,
            // capped at 3.
            Time.timeScale = Mathf.Clamp((Score / 50.0f), 1f, 3f);
        }
    }

    public void ClearLocalData()
    {
        // Erases every saved key, then reloads so the properties fall back to their defaults.
        // Unmuting is applied explicitly because isMuted is reset without the setter.
        PlayerPrefs.DeleteAll();
        GetPlayerPrefsData();
        unmutedSnapshot.TransitionTo(0.0f);
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("HighScore", HighScore);
    }

    private void GetPlayerPrefsData()
    {
        if (PlayerPrefs.HasKey("HighScore"))
        {
            HighScore = PlayerPrefs.GetInt("HighScore");
        }
        else
        {
            HighScore = 0;
        }

        if (PlayerPrefs.HasKey("LastHighScore"))
        {
            LastHighScore = PlayerPrefs.GetInt("LastHighScore");
        }
        else
        {
            LastHighScore = 0;
        }

        if (PlayerPrefs.HasKey("IsMuted"))
        {
            isMuted = PlayerPrefs.GetInt("IsMuted") == 1;
        }
        else
        {
            isMuted = false;
        }

        // The saved ship is stored as its unlock score, and the first ship whose unlockScore
        // matches is chosen. If none matches, ShipData keeps whatever it held.
        if (PlayerPrefs.HasKey("SelectedShipScore"))
        {
            SelectedScore = PlayerPrefs.GetInt("SelectedShipScore");
            for (int i = 0; i < unlockableShips.Length; i++)
            {
                if (SelectedScore == unlockableShips[i].unlockScore)
                {
                    ShipData = unlockableShips[i];
                    break;
                }
            }
        }
        else
        {
            SelectedScore = 0;
            ShipData = null;
        }
    }

    public UnlockableShipData GetUnlockableShipData(string id)
    {
        // Falls back to the first ship when no id matches, and with duplicate ids the last match
        // wins. The array must hold at least one ship.
        UnlockableShipData data = unlockableShips[0];

        for (int i = 0; i < unlockableShips.Length; i++)
        {
            if(id == unlockableShips[i].id)
            {
                data = unlockableShips[i];
            }
        }

        return data;
    }

    public bool ShowNewShipNotification(UnlockableShipData shipData)
    {
        // True only for a ship that does not start unlocked and whose threshold the high score has
        // reached but the last high score had not. Example: unlockScore 50, LastHighScore 30,
        // HighScore 60 → true.
        return !shipData.startUnlocked && 
                !shipData.ShouldUnlock(LastHighScore) &&
                shipData.ShouldUnlock(HighScore);
    }

    public void UpdateLastHighScore()
    {
        // Marks the current unlocks as seen, so ShowNewShipNotification stops reporting them.
        LastHighScore = HighScore;
        PlayerPrefs.SetInt("LastHighScore", LastHighScore);
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Returns false if no object carries the tag or the object has no TextMeshProUGUI, so callers
    /// can retry on a later frame.
    /// </summary>
    public static bool SetTextField(string fieldTag, string value)
    {
        bool didSet = false;
        GameObject scoreObj = GameObject.FindGameObjectWithTag(fieldTag);
        if(scoreObj != null)
        {
            TextMeshProUGUI scoreText = scoreObj.GetComponent<TextMeshProUGUI>();
            if(scoreText != null)
            {
                scoreText.text = value;
                // Rebuilds the text mesh now instead of waiting for the next render.
                scoreText.ForceMeshUpdate();
                didSet = true;
            }
        }

        return didSet;
    }

    public static Transform GetRoot(Transform trans)
    {
        Transform parent = trans;

        while (parent.parent != null)
        {
            parent = parent.parent;
        }

        return parent;
    }

    public static T FindComponentInHierarchy<T>(GameObject go)
    {
        T foundComponent = go.GetComponent<T>();

        if (foundComponent == null)
        {
            // When the component is not on the object itself, the search runs down from the root,
            // so components on siblings and ancestors are found too.
            foundComponent = GetRoot(go.transform).gameObject.GetComponentInChildren<T>();
        }

        return foundComponent;
    }
}
