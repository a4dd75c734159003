/*
 * Turns a left click into a shot. Update turns the player toward the mouse and sets a flag. The
 * next FixedUpdate takes a pooled bullet, pushes the player back with an impulse, hands the bullet
 * a vector of the same size along the facing direction, and clears the flag.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerBehaviourOnline : AbstractObjectPoolBehaviour<SingleBulletBehaviour>
{
    private Rigidbody rigidbody;

    public float recoilForce = 10.0f;

    private Transform bulletSpawnTransform;
    private Transform bulletParent;

    private bool fireBullet;

    private void Awake()
    {
        //parent for instantations
        var bulletPool = new GameObject("Bullet Pool");
        // Each instance makes its own pool parent at the world origin, and fired bullets are
        // reparented under it.
        bulletParent = bulletPool.transform;
        bulletParent.position = Vector3.zero;
    }

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        bulletSpawnTransform = this.transform.Find("BulletSpawnPosition");
    }

    private void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            fireBullet = true;
            Quaternion newRot = CalcNewRotation(Input.mousePosition, Camera.main);
            transform.rotation = newRot;

        }
    }

    void FixedUpdate()
    {

        if (fireBullet)
        {
            SingleBulletBehaviour newBullet = GetPoolObject();
            newBullet.transform.parent = this.bulletParent;
            newBullet.Enable();

            // Recoil runs opposite the facing set in Update: for recoilForce 10, the impulse is 10
            // along -forward.
            rigidbody.AddForce(recoilForce * -transform.forward, ForceMode.Impulse);
            newBullet.Setup(bulletSpawnTransform.position, transform.rotation, recoilForce * transform.forward);



            fireBullet = false;
        }

    }



    /// <summary>
    /// Have the player look the direction of the mouse.
    /// </summary>
    /// <param name="mousePos"></param>
    /// <param name="camera"></param>
    private Quaternion CalcNewRotation(Vector3 mousePos, Camera camera)
    {
        Quaternion retVal = new Quaternion();
        //project a new camera position.
        Vector3 projectedCamPos = new Vector3(mousePos.x, mousePos.y, camera.transform.position.y - this.transform.position.y);
        // The depth passed is the camera-to-player height difference, so with a downward-looking
        // camera the mouse maps onto the player's height plane.
        Vector3 desiredLookPosition = camera.ScreenToWorldPoint(projectedCamPos);
        Vector3 newDir = (desiredLookPosition - rigidbody.position);
        newDir = newDir.normalized;
        retVal.SetLookRotation(newDir, Vector3.up);

        return retVal;


    }

}
