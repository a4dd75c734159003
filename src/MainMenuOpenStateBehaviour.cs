/*
 * Sets up the main menu when its state is entered: it writes the high score as three digits and
 * shows the shared new-ship badge if any ship has just been unlocked. The high score text is
 * retried each update until it is found.
 */
using UnityEngine;

public class MainMenuOpenStateBehaviour : StateMachineBehaviour
{
    private bool isHighscoreUpdated = false;
    private bool showNotification = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        isHighscoreUpdated = GameManager.SetTextField("MainMenu.HighScore.Text", GameManager.Instance.HighScore.ToString("D3"));

        GameObject notification = GameManager.Instance.newShipNotification;
        UnlockableShipData[] unlockableShips = GameManager.Instance.unlockableShips;
        showNotification = false;
        for(int i = 0; i < unlockableShips.Length; i++)
        {
            // The results are OR-ed over all ships, so one newly unlocked ship is enough to turn
            // the badge on.
            showNotification |= GameManager.Instance.ShowNewShipNotification(unlockableShips[i]);
        }

        if (notification != null)
        {
            notification.SetActive(showNotification);
        }
        else
        {
            // A missing badge is only logged.
            Debug.Log("Could not find notification icon to set as " + showNotification);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!isHighscoreUpdated)
        {
            isHighscoreUpdated = GameManager.SetTextField("MainMenu.HighScore.Text", GameManager.Instance.HighScore.ToString("D3"));
        }
    }
}
