/*
 * An asset describing a selectable ship: its id, gameplay and preview prefabs, sprites and the
 * score that unlocks it.
 */
using UnityEngine;

public class UnlockableShipData : ScriptableObject
{

    public string id;
    public GameObject gameplayPrefab;
    public GameObject previewPrefab;
    public Sprite unlockedSprite;
    public Sprite lockedSprite;
    public bool startUnlocked;
    public int unlockScore;

    public bool ShouldUnlock(int score)
    {
        // Inclusive: a score equal to unlockScore unlocks the ship.
        return unlockScore <= score;
    }
}
