using System;
using UnityEngine;

public class BaseEnemyKillable : MonoBehaviour, IKillable<BaseEnemyKillable>
{
    [SerializeField]
    private int startingHealth = 1;

    [SerializeField]
    private int pointsValue = 1;

    /// <summary>
    /// Stays zero until ResetHealth runs.
    /// </summary>
    public int CurrentHealth { get; private set; }

    public int StartingHealth
    {
        get
        {
            return startingHealth;
        }

        private set
        {
            this.startingHealth = value;
        }
    }

    /// <summary>
    /// Called when this gameObject's health reaches zero.
    /// </summary>
    public event EventHandler<KillableDeathArgs> Death;

    /// <summary>
    /// Called after health is changed but not reduced to zero.
    /// </summary>
    public event EventHandler<KillableNotDeadArgs> HealthChanged;

    /// <summary>
    /// Tells this to: change the killable's current health by
    /// some amount (amount). If myHealth + amount is at or below zero
    /// then trigger Death, otherwise trigger HealthChanged.
    /// </summary>
    public void ChangeHealth(int amount)
    {
        // Positive amounts heal with no cap at StartingHealth; Death fires again on every call
        // while health is at or below zero.
        this.CurrentHealth += amount;

        if (this.CurrentHealth <= 0)
        {
            if (this.Death != null)
            {
                this.Death(this, new KillableDeathArgs(this.pointsValue));
            }
        }
        else
        {
            if (this.HealthChanged != null)
            {
                this.HealthChanged(this, new KillableNotDeadArgs());
            }
        }
    }

    /// <summary>
    /// Raises HealthChanged so displays such as health pips refresh to full.
    /// </summary>
    public void ResetHealth()
    {
        this.CurrentHealth = this.StartingHealth;

        if (this.HealthChanged != null)
        {
            this.HealthChanged(this, new KillableNotDeadArgs());
        }
    }
}
