/*
 * Computes the world-space rectangle an orthographic camera shows, centred on the camera, with
 * zero depth.
 */
using UnityEngine;

public static class CameraExtensions
{
    public static Bounds OrthographicBounds(this Camera camera)
    {
        float screenAspect = (float)Screen.width / Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        return new Bounds(
         camera.transform.position,
         new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }
}
