/*
 * Logs each change to the attached TextMeshPro text as an error, comparing the text every frame
 * against the last value seen.
 */
using TMPro;
using UnityEngine;

public class TextMeshProUIWatcher : MonoBehaviour
{
    private TextMeshProUGUI tmp;

    private string lastText;

    void Awake()
    {
        this.tmp = GetComponent<TextMeshProUGUI>();
        lastText = tmp.text;
    }

    void Update()
    {
        if (tmp.text != lastText)
        {
            Debug.LogError(gameObject.name + " text changed from " + lastText + " to " + tmp.text);
            lastText = tmp.text;
        }
    }
}
