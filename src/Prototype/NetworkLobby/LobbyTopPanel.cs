/*
 * While isInGame, Escape flips the panel between shown and hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyTopPanel : MonoBehaviour
    {
        public bool isInGame;
        protected Image panelImage;

        protected bool isDisplayed = true;

        void Start()
        {
            panelImage = GetComponent<Image>();
        }

        void Update()
        {
            if (!isInGame)
                return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ToggleVisibility(!isDisplayed);
            }
        }

        public void ToggleVisibility(bool visible)
        {
            isDisplayed = visible;

            // Only the direct children and the panel's Image are toggled, so the panel stays
            // active and Update still sees Escape to show it again.
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(isDisplayed);
            }

            // panelImage is null before Start runs, or when the panel has no Image.
            if (panelImage != null)
                panelImage.enabled = isDisplayed;
        }
    }
}
