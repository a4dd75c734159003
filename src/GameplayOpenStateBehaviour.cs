/*
 * Shows the live score while the gameplay state is active. The score text is found by tag on a
 * later update, and once found it is rewritten every update as a three-digit number.
 */
using TMPro;
using UnityEngine;

public class GameplayOpenStateBehaviour : StateMachineBehaviour
{
    private TextMeshProUGUI scoreText;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cleared on each entry, so a text left over from an earlier visit is looked up again.
        scoreText = null;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Unity's == null also treats a destroyed text as null, which triggers a new search.
        if (scoreText == null)
        {
            FindScoreText();
        }
        else
        {
            scoreText.SetText(GameManager.Instance.Score.ToString("D3"));
        }
    }

    private void FindScoreText()
    {
        GameObject scoreObj = GameObject.FindGameObjectWithTag("Gameplay.Score.Text"); //Look for game object with score text component
        if(scoreObj != null)
        {
            scoreText = scoreObj.GetComponent<TextMeshProUGUI>();
        }
    }

}
