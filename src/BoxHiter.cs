/*
 * On trigger contact, logs this object's x and y position and spawns a HitError copy removed after
 * five seconds.
 */
using UnityEngine;

public class BoxHiter : MonoBehaviour
{
    public GameObject HitError;
    void OnTriggerEnter(Collider other)
    {

        DebugDisplayManager.Log("Error: Robot hit at "+transform.position.x+", "+transform.position.y+" from start location");
        Destroy(Instantiate(HitError, transform.position, transform.rotation),5);
    }

}
