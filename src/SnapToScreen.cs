/*
 * In Awake, moves the object to the world point of viewport coordinate cameraPos, using cam when
 * assigned, else any Camera found.
 */
using UnityEngine;

public class SnapToScreen : MonoBehaviour
{
    public Vector3 cameraPos;
    public Camera cam;

    void Awake()
    {
        Camera mainCam = GameObject.FindObjectOfType<Camera>();
        if(cam!=null) {
            mainCam = cam;
        }

        transform.position = mainCam.ViewportToWorldPoint(cameraPos);
    }


}
