/*
 * A serializable IScore record in which each property reads or writes its own private field, so
 * that Unity can store the data. The date is kept as a long from DateTime.ToBinary and converted
 * back on read. ReportScore sends nothing and reports success at once.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class LocalScore : IScore
{
    [SerializeField]
    private string m_leaderboardID;
    [SerializeField]
    private long m_value;
    [SerializeField]
    private long m_date;
    [SerializeField]
    private string m_userID;
    [SerializeField]
    private int m_rank;
    [SerializeField]
    private string formatString = "{0}";

    public string leaderboardID
    {
        get
        {
            return m_leaderboardID;
        }

        set
        {
            m_leaderboardID = value;
        }
    }

    public long value
    {
        get
        {
            return m_value;
        }

        set
        {
            m_value = value;
        }
    }

    public DateTime date
    {
        get
        {
            // FromBinary restores the Kind as well as the ticks; a zero field reads back as
            // DateTime.MinValue.
            return DateTime.FromBinary(m_date);
        }

        set
        {
            m_date = value.ToBinary();
        }
    }

    /// <summary>
    /// formatString is a composite format with the value as {0}.
    /// </summary>
    public string formattedValue => string.Format(formatString, m_value);

    public string userID
    {
        get
        {
            return m_userID;
        }

        set
        {
            m_userID = value;
        }
    }

    public int rank
    {
        get
        {
            return m_rank;
        }

        set
        {
            m_rank = value;
        }
    }

    public void ReportScore(Action<bool> callback)
    {
        // Completes synchronously with success.
        callback(true);
    }
}
