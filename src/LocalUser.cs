/*
 * An ILocalUser kept as an asset. The name, id and image are serialized, while the other members
 * report fixed values: authenticated, not underage, playing and with no friends. Every
 * Authenticate and LoadFriends overload calls its callback at once with success, so a waiting
 * caller continues inside the same call.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalUser : ScriptableObject, ILocalUser
{
    [SerializeField]
    private string m_userName;
    [SerializeField]
    private string m_id;
    [SerializeField]
    private Texture2D m_image;

    /// <summary>
    /// Returns a new empty array on each read.
    /// </summary>
    public IUserProfile[] friends => new LocalUser[0];

    public bool authenticated => true;

    public bool underage => false;

    public string userName
    {
        get
        {
            return m_userName;
        }

        set
        {
            m_userName = value;
        }
    }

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

    public bool isFriend => true;

    public UserState state => UserState.Playing;

    public Texture2D image
    {
        get
        {
            return m_image;
        }

        set
        {
            m_image = value;
        }
    }

    public void Authenticate(Action<bool> callback)
    {
        callback(true);
    }

    public void Authenticate(Action<bool, string> callback)
    {
        callback(true, string.Empty);
    }

    public void LoadFriends(Action<bool> callback)
    {
        callback(true);
    }
}
