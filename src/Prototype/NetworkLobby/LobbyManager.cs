using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace Prototype.NetworkLobby
{
    public class LobbyManager : NetworkLobbyManager
    {
        public LobbyTopPanel topPanel;

        /// <summary>
        /// Once a match is joined the player is in game, where Escape hides and shows the top panel.
        /// </summary>
        public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            base.OnMatchJoined(success, extendedInfo, matchInfo);
            topPanel.isInGame = success;
        }
    }
}
