/*
 * Game-over state machine that adds nothing to its base behaviour.
 */
using UnityEngine;

public class GameOverStateMachineBehaviour : AbstractGameStateBehaviour
{
}
