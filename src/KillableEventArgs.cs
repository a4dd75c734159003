/*
 * Event payloads for killables: a death carries a point value, and a non-fatal health change
 * carries none.
 */
using System;
using UnityEngine;

public class KillableDeathArgs : EventArgs {
    public int Points { get; private set; }
    public KillableDeathArgs(int points) {
        Points = points;
    }
}

public class KillableNotDeadArgs : EventArgs {

}
