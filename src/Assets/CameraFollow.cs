/*
 * Each frame after Update, moves the camera a smoothSpeed fraction of the way toward the target
 * plus offset, then requests 80% dynamic-resolution render buffers.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float smoothSpeed = 0.125f;
    public Vector3 offset;
    private void LateUpdate()
    {
        Vector3 desiredPosition = target.position + offset;
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;

        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        ScalableBufferManager.ResizeBuffers(0.8f, 0.8f);
    }
}
