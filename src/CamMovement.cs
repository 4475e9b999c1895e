/*
 * Pans the camera rig while Fire3 is held and zooms an orthographic camera with the scroll wheel,
 * only while the editor keeps Move true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CamMovement : MonoBehaviour
{
    public Camera camera;
    public GameObject Cam;
    public float Bias;
    public AutoLayoutEditor Edit;
    public bool Move;

    void Update()
    {
        if (Move)
        {
            MoveCam();
        }
    }

    void MoveCam()
    {
        if (Input.GetButton("Fire3"))
        {
            // The rig moves against the mouse motion, so the view follows a drag.
            Cam.transform.parent.transform.position +=
                Cam.transform.parent.transform.right * -Input.GetAxisRaw("Mouse X") * Time.deltaTime * (Bias/2);
            Cam.transform.parent.transform.position +=
                Cam.transform.up * -Input.GetAxisRaw("Mouse Y") * Time.deltaTime * (Bias/2);

        }
        // Holding LeftShift zooms three times as fast; scrolling up shrinks orthographicSize,
        // which zooms in.
        float Zoom = Bias * Input.GetAxis("Mouse ScrollWheel")*(Input.GetKey(KeyCode.LeftShift)?30:10) * Time.deltaTime;
        if (camera.orthographic)
            camera.orthographicSize -= Zoom;
    }
}
