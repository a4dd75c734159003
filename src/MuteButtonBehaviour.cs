/*
 * Keeps a button's sprites and back material matched to the mute flag held by the GameManager
 * singleton. Start paints the current state, and ToggleMute flips the flag and then repaints.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MuteButtonBehaviour : MonoBehaviour
{
    public ButtonSwapData mutedData;
    public ButtonSwapData unmutedData;
    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
    }
    private void Start()
    {
        // If either data set is unassigned, an error is logged and no sprite is applied.
        if(mutedData == null || unmutedData == null)
        {
            Debug.LogError("Missing image host!");
        }
        else if (Singleton<GameManager>.Instance.IsMuted)
        {
            ApplySettings(mutedData);
        }
        else
        {
            ApplySettings(unmutedData);
        }
    }
    public void ToggleMute()
    {
        // The flag is flipped first, so the check below reads the new state.
        Singleton<GameManager>.Instance.IsMuted = !Singleton<GameManager>.Instance.IsMuted;

        if (Singleton<GameManager>.Instance.IsMuted)
        {
            ApplySettings(mutedData);
        }
        else
        {
            ApplySettings(unmutedData);
        }
    }
    void ApplySettings(ButtonSwapData data)
    {
        // Both renderers get the same icon; only the back one also takes the material.
        data.frontRenderer.sprite = data.icon;
        data.backRenderer.sprite = data.icon;
        data.backRenderer.material = data.material;
    }
}
