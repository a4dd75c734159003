using System;

/// <summary>
/// Anything that has a health meter + a death condition (beyond health reaching 0) will inherit from this.
/// </summary>
public interface IKillable
{
    /// <summary>
    /// Read-only here. Changes go only through ChangeHealth or ResetHealth.
    /// </summary>
    int CurrentHealth { get; }

    /// <summary>
    /// Change Health by the amount passed int.
    /// </summary>
    /// <param name="amount"></param>
    void ChangeHealth(int amount);


    //initialize the starting health of the object
    int StartingHealth { get; }
    /// <summary>
    /// Reset the health to the starting health.
    /// </summary>
    void ResetHealth();

    //events to notify how thekillable changes.
    event EventHandler<KillableDeathArgs> Death;
    /// <summary>
    /// Two separate events, so HealthChanged listeners need not test for death. Which one fires on
    /// a lethal change is left to implementers.
    /// </summary>
    event EventHandler<KillableNotDeadArgs> HealthChanged;
}

/// <summary>
/// A killable of type T; it is found as the plain IKillable.
/// </summary>
public interface IKillable<T> : IKillable
{
}
