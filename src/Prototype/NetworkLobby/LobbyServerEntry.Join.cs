/*
 * Asks the lobby manager's matchmaker to join a match, with OnMatchJoined as callback.
 */
using UnityEngine.Networking.Types;

namespace Prototype.NetworkLobby
{
    public partial class LobbyServerEntry
    {
        void JoinMatch(NetworkID networkID, LobbyManager lobbyManager)
        {
            lobbyManager.matchMaker.JoinMatch(networkID, "", "", "", 0, 0, lobbyManager.OnMatchJoined);
        }
    }
}
