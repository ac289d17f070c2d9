/*
 * Runs the base Gun update, then eases the drone toward targetPosition each frame with SmoothDamp.
 */
using UnityEngine;

public class Drones : Gun 
{
    [Space(10)]
    public Transform targetPosition;
    public float smoothTime;

    private Vector3 currentVelocity = Vector3.zero;

    private void Update()
    {
        base.Update();
        // currentVelocity is a field because SmoothDamp needs it carried between frames.
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition.position, ref currentVelocity, smoothTime);
    }

    public void Reset()
    {
        activateGun = false;
    }
}
