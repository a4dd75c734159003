/*
 * An ILeaderboard kept as an asset. GameManager exposes it as Leaderboard, and its id is passed
 * when scores are reported. The id, range and time scope are held in fields, with the id and
 * scores serialized.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalLeaderboard : ScriptableObject, ILeaderboard
{
    [SerializeField]
    private string m_id;
    [SerializeField]
    private LocalScore[] m_scores;
    private Range m_range;
    [SerializeField]
    private int maxScores = 10;
    private TimeScope m_timeScope = TimeScope.AllTime;

    /// <summary>
    /// Always reports that it is not loading.
    /// </summary>
    public bool loading { get { return false; } }


    public string id
    {
        get
        {
            return m_id;
        }

        set
        {
            m_id = value;
        }
    }

    public UserScope userScope { get; set; }

    public Range range
    {
        get
        {
            // An unset range, with both fields zero, falls back to the default top list, which
            // starts at rank 1 and covers maxScores entries (1 to 10 with the default).
            if(m_range.Equals(default(Range)))
            {
                return new Range(1, maxScores);
            }
            else
            {
                return m_range;
            }
        }

        set
        {
            m_range = value;
        }
    }

    public TimeScope timeScope
    {
        get
        {
            return m_timeScope;
        }

        set
        {
            m_timeScope = value;
        }
    }

    public IScore localUserScore => throw new NotImplementedException();

    public uint maxRange => throw new NotImplementedException();

    public IScore[] scores => throw new NotImplementedException();

    public string title => throw new NotImplementedException();

    public void LoadScores(Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void SetUserFilter(string[] userIDs)
    {
        throw new NotImplementedException();
    }
}
