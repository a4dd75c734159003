using UnityEngine;

/// <summary>
/// Anything that implements this interface has movement.
/// There are three stages of movement to simplify the process
/// </summary>
public interface IMoveable
{
    /// <summary>
    /// Move Toward a new goal
    /// </summary>
    /// <param name="goal"></param>
    void SetGoal(Vector3 goal);


    /// <summary>
    /// Move in update.
    /// </summary>
    /// <param name="dt"></param>
    void MoveUpdate(float dt);
    /// <summary>
    /// Moves movement related physics.
    /// </summary>
    /// <param name="physicsDt"></param>
    void MovePhysicsUpdate(float physicsDt);

    /// <summary>
    /// Cease all movement.
    /// </summary>
    void StopAllMovement();

    /// <summary>
    /// set up any movement stuff (like a transform.lookat or whatever.)
    /// </summary>
    void InitMovement();

    /// <summary>
    /// Check if close enough to the goal
    /// </summary>
    /// <param name="error"></param>
    /// <returns></returns>
    bool IsCloseEnoughToGoal(float error);
}

/// <summary>
/// A moveable of type T.
/// </summary>
public interface IMoveable<T> : IMoveable
{
}
