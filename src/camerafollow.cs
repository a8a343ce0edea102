/*
 * Orbits the camera around a target transform set elsewhere, for example by cameraretarget.
 * Horizontal and vertical input turn the orbit, and the scroll wheel sets the distance. Each
 * LateUpdate eases the camera toward the computed pose. A target named Plane instead sends the
 * camera to the pose of the scene object camerapos, which Start finds once.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class camerafollow : MonoBehaviour
{
    public Transform target;

    public float distance;

    public float xSpeed;

    public float ySpeed;

    public int yMinLimit;

    public int yMaxLimit;

    public int distanceMin;

    public int distanceMax;

    private float x;

    private float y;

    public GameObject campos;

    public camerafollow()
    {
        distance = 20f;
        xSpeed = 5f;
        ySpeed = 80f;
        yMinLimit = 10;
        yMaxLimit = 80;
        distanceMin = 10;
        distanceMax = 50;
    }

    public virtual void Start()
    {
        Vector3 eulerAngles = base.transform.eulerAngles;
        x = eulerAngles.y;
        y = eulerAngles.x;
        campos = GameObject.Find("camerapos");
        if (base.rigidbody)
            base.rigidbody.freezeRotation = true;
    }

    public virtual void intervect()
    {
    }

    public virtual void LateUpdate()
    {
        if (target)
        {
            // Yaw speed grows with distance: at distance 20 a full axis adds 2 degrees per frame.
            // Full vertical input adds 1.6 degrees of pitch, kept within 10 to 80.
            x += Input.GetAxis("Horizontal") * xSpeed * distance * 0.02f;
            y += Input.GetAxis("Vertical") * ySpeed * 0.02f;
            y = ClampAngle(y, yMinLimit, yMaxLimit);
            Quaternion rotation = Quaternion.Euler(y, 0f - x, 0f);
            distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5f, distanceMin, distanceMax);
            RaycastHit hit;
            // This shortening happens after the clamp, so the distance used this frame may drop
            // below distanceMin; the next frame's clamp restores the range.
            if (Physics.Linecast(target.position, base.transform.position, out hit))
                distance -= hit.distance;
            Vector3 position = rotation * new Vector3(0f, 0f, 0f - distance) + target.position;
            if (target.name == "Plane")
            {
                rotation = campos.transform.rotation;
                position = campos.transform.position;
            }
            // Vector3.Lerp and Quaternion.Slerp clamp t to 1, so below 50 frames per second the
            // camera snaps to the pose instead of easing.
            base.transform.rotation = Quaternion.Slerp(base.transform.rotation, rotation, Time.deltaTime * 50f);
            base.transform.position = Vector3.Lerp(base.transform.position, position, Time.deltaTime * 50f);
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps once by 360 before clamping, e.g. 370 becomes 10 and -400 becomes -40, which then
        // clamps to min.
        if (!(angle >= -360f))
            angle += 360f;
        if (!(angle <= 360f))
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    public virtual void Main()
    {
    }
}
