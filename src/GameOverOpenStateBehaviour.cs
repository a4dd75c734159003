/*
 * Fills in the game-over score and high score when the animator enters this state. If a tagged
 * text is not found yet, each update retries until that field is set, then leaves it alone.
 */
using UnityEngine;

public class GameOverOpenStateBehaviour : StateMachineBehaviour
{

    private bool isHighscoreUpdated = false;
    private bool isScoreUpdated = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // D3 pads to three digits: 7 becomes 007, while 1234 stays 1234.
        isHighscoreUpdated = GameManager.SetTextField("GameOver.HighScore.Text", GameManager.Instance.HighScore.ToString("D3"));
        isScoreUpdated = GameManager.SetTextField("GameOver.Score.Text", GameManager.Instance.Score.ToString("D3"));
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!isHighscoreUpdated)
        {
            isHighscoreUpdated = GameManager.SetTextField("GameOver.HighScore.Text", GameManager.Instance.HighScore.ToString("D3"));
        }

        if (!isScoreUpdated)
        {
            isScoreUpdated = GameManager.SetTextField("GameOver.Score.Text", GameManager.Instance.Score.ToString("D3"));
        }
    }
}
