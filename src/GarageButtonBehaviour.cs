/*
 * Drives one ship button in the garage. It looks up its ship by id once. Each time it is enabled,
 * it makes the button clickable only if the ship starts unlocked or the high score has reached its
 * threshold, shows the preview if the ship is the saved choice and toggles its new-ship badge.
 * Clicking selects the ship and swaps the preview.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GarageButtonBehaviour : MonoBehaviour
{
    public string shipId;
    public GameObject newShipNotification;

    private UnlockableShipData data;

    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        // Needs the GameManager instance to exist by this Awake; an unknown id falls back to the
        // first ship.
        data = GameManager.Instance.GetUnlockableShipData(shipId);

    }

    // Start is called before the first frame update
    void Start()
    {
        button.onClick.AddListener(delegate
        {
            GameManager.Instance.ShipData = data;
            DisplayPreview();
        });
    }

    private void OnEnable()
    {
        button.interactable = data.startUnlocked || GameManager.Instance.HighScore >= data.unlockScore;

        if(data.unlockScore == GameManager.Instance.SelectedScore)
        {
            DisplayPreview();
        }

        if (newShipNotification != null)
        {
            newShipNotification.SetActive(GameManager.Instance.ShowNewShipNotification(data));
            
        }
    }

    private void DisplayPreview()
    {
        // Only one preview is kept: the previous tagged preview, if there is one, is destroyed
        // before the new one is created.
        GameObject preview = GameObject.FindGameObjectWithTag("Preview Ship");
        if(preview != null)
        {
            Destroy(preview);
        }

        GameObject.Instantiate(data.previewPrefab);

        // The selection is remembered by unlock score, which GarageCloseState then saves.
        GameManager.Instance.SelectedScore = data.unlockScore;
    }
}
