/*
 * Switches the camera tilt when a "road"-tagged collider touches this trigger: lookUp triggers
 * tilt up on entry, and the others tilt back on exit.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class CameraTrigger : MonoBehaviour
{
    public bool lookUp;
    public CameraRotationHelper cam;

    private Rigidbody2D rb2d;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(lookUp)
        {
            if (coll.gameObject.tag == "road")
            {
                cam.lookUp = true;
            }
        }
        
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (!lookUp)
        {
            if (coll.gameObject.tag == "road")
            {
                cam.lookUp = false;
            }
        }
        
    }

}
