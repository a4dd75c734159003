/*
 * On leaving the garage, removes every ship preview, saves the selected ship's unlock score and
 * marks the current unlocks as seen.
 */
using UnityEngine;

public class GarageCloseState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject[] previews = GameObject.FindGameObjectsWithTag("Preview Ship");
        for(int i = 0; i < previews.Length; i++)
        {
            Destroy(previews[i]);
        }

        PlayerPrefs.SetInt("SelectedShipScore", GameManager.Instance.SelectedScore);
        GameManager.Instance.UpdateLastHighScore();
    }
}
