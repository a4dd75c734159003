/*
 * Fills one match row with the match name, a current/max slot count such as 3/4, a tint color, and
 * a join button that calls JoinMatch with this match's network id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace Prototype.NetworkLobby
{
    public partial class LobbyServerEntry : MonoBehaviour 
    {
        public Text serverInfoText;
        public Text slotInfo;
        public Button joinButton;

        public void Populate(MatchInfoSnapshot match, LobbyManager lobbyManager, Color c)
        {
            serverInfoText.text = match.name;
            slotInfo.text = match.currentSize + "/" + match.maxSize;

            var networkID = match.networkId;

            // Clearing first keeps a reused row from also joining an earlier match.
            joinButton.onClick.RemoveAllListeners();
            joinButton.onClick.AddListener(()=>
            {
                JoinMatch(networkID, lobbyManager);
            });

            GetComponent<Image>().color = c;
        }
    }
}
