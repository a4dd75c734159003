/*
 * Plain pooled bullet: disabling stops, freezes and hides it, and enabling shows it and hands it
 * back to physics.
 */
using UnityEngine;

public class SingleBulletBehaviour : AbstractProjectileBehaviour
{
    public override void Disable() {
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
        gameObject.SetActive(false);   
    }

    public override void Enable() {
        gameObject.SetActive(true);
        rigidbody.isKinematic = false;
    }
}
