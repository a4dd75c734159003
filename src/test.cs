using UnityEngine;

public class test : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Public and parameterless, so it can be chosen as a UnityEvent target in the inspector.
    /// </summary>
    public void ClickOutput()
    {
        Debug.Log("CLICKED!");
    }
}
