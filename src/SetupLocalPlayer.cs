using UnityEngine;
using UnityEngine.Networking;

public class SetupLocalPlayer : NetworkBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (isLocalPlayer)  //isLocalPlayer is delcared in the NetworkBehavior Script, cannot delete.
        {
            // Only the local player's copy is enabled here, so it alone reads this machine's
            // mouse. Remote copies keep their existing state.
            GetComponent<PlayerBehaviourOnline>().enabled = true;
        }
    }
}
