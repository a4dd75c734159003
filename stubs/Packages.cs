// Stand-in for Unity's packages, not the packages: TextMesh Pro's UI text, Cinemachine's virtual
// camera, and the networking high-level API with a matchmaking service that holds its matches here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        /// <summary>There is no mesh: the text is read as it is.</summary>
        public void ForceMeshUpdate() { }
    }
}

namespace Cinemachine
{
    /// <summary>Keeps its height and follows its target's x and z after Update; the main camera is its child.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }

        private void LateUpdate()
        {
            if (Follow != null)
            {
                transform.position = new Vector3(Follow.position.x, transform.position.y, Follow.position.z);
            }
        }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue
    }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfoSnapshot
    {
        public NetworkID networkId;
        public string name;
        public int maxSize;
        public int currentSize;
    }

    public class MatchInfo
    {
        public MatchInfo(MatchInfoSnapshot match)
        {
            networkId = match.networkId;
        }

        public NetworkID networkId { get; }
    }

    /// <summary>Stand-in for the matchmaking service: it holds its matches and joins one by id.</summary>
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        public readonly List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            MatchInfoSnapshot match = matches.FirstOrDefault(m => m.networkId == netId);
            bool joined = match != null && match.currentSize < match.maxSize;
            if (joined)
            {
                match.currentSize++;
            }
            callback(joined, joined ? "" : "No room in match " + netId, joined ? new MatchInfo(match) : null);
        }
    }
}

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public NetworkMatch matchMaker;

        /// <summary>On success the client starts: playerPrefab is spawned as this machine's local player.</summary>
        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
            {
                Debug.LogError("Failed to join match: " + extendedInfo);
                return;
            }
            Debug.Log("Joined match " + matchInfo.networkId);
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            foreach (NetworkBehaviour b in player.GetComponentsInChildren<NetworkBehaviour>())
            {
                b.isLocalPlayer = true;
            }
        }
    }

    public class NetworkLobbyManager : NetworkManager { }
}
